// Stand-in helper shared by the outside SDKs' stand-ins (not an SDK): runs their callbacks on a later frame, as the native side would, and resets their state for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test-only entry points shared by all the SDK stand-ins.
/// </summary>
public static class SdkStandIns
{
	/// <summary>
	/// Test-only: forgets every SDK stand-in's state, event subscribers and pending callbacks
	/// (call after PlayerLoop.Reset).
	/// </summary>
	public static void TestOnlyResetAll()
	{
		SdkCallbackRunner.Clear();
		OpenFeint.TestOnlyReset();
		GameCenterBinding.TestOnlyReset();
		PlayHavenManager.TestOnlyReset();
		IABAndroid.TestOnlyReset();
		AmazonIAP.TestOnlyReset();
		FlurryAndroid.TestOnlyReset();
		W3iAndroid.TestOnlyReset();
		AndroidLightsOut.TestOnlyReset();
		Gree.Unity.UnityToNativeSocial.TestOnlyReset();
		Gree.Unity.UnityToNativeUtility.TestOnlyReset();
		Gree.Unity.CallbackFetcherProperties.TestOnlyReset();
	}

	/// <summary>
	/// Test-only: runs the SDK callbacks that are waiting for the next frame now.
	/// </summary>
	public static void TestOnlyRunPendingCallbacks()
	{
		SdkCallbackRunner.RunPending();
	}
}

/// <summary>
/// A hidden object that survives scene loads and runs queued SDK callbacks in its Update, so a
/// callback reaches the game one frame after the call that asked for it. It is made again when
/// the engine has destroyed it.
/// </summary>
internal sealed class SdkCallbackRunner : MonoBehaviour
{
	private static SdkCallbackRunner _runner;
	private static List<Action> _pending = new List<Action>();

	internal static void Later(Action action)
	{
		_pending.Add(action);
		if (_runner == null)
		{
			GameObject obj = new GameObject("SDK stand-in callbacks");
			DontDestroyOnLoad(obj);
			_runner = obj.AddComponent<SdkCallbackRunner>();
		}
	}

	internal static void Clear()
	{
		_pending.Clear();
	}

	internal static void RunPending()
	{
		if (_pending.Count == 0)
		{
			return;
		}
		// Callbacks queued while these run wait for the frame after.
		List<Action> now = _pending;
		_pending = new List<Action>();
		foreach (Action action in now)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError("[SDK callback] " + e);
			}
		}
	}

	private void Update()
	{
		RunPending();
	}
}
