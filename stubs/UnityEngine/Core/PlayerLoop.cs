// Stand-in for the Unity engine (not the engine): the frame loop the host (Player) drives.
//
// How a host boots the engine:
//   Application.sceneBuilder = name => { ...build boot scene "name" (e.g. new GameObject("Logo").AddComponent<LogoMovie>()), return true; or return false };
//   (optional settings: Screen.width/height, Application.platform, PlayerPrefs.filePath, Application.sceneFolder,
//    Resources.root, Time.frameStep, Application.isPlaying)
//   Application.LoadLevel("FirstScene");        // queued: loaded at the start of the next frame
//   while (!Application.quitRequested) { feed Input...; PlayerLoop.Frame(); }
//   PlayerLoop.Quit();                          // OnApplicationQuit to scripts, PlayerPrefs saved (once; a frame
//                                               // does it by itself after the game called Application.Quit)
// Tests call PlayerLoop.Reset() between cases (destroys everything, clears engine state).
// Script exceptions are logged (as Unity does) and counted: PlayerLoop.exceptionCount / lastException / onException.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		/// <summary>Script exceptions caught by the engine (logged, then the frame goes on).</summary>
		internal static int exceptionCount;
		internal static Exception lastException;
		internal static Action<Exception> onException;

		internal static void ReportException(Exception e)
		{
			exceptionCount++;
			lastException = e;
			Debug.LogException(e);
			Action<Exception> handler = onException;
			if (handler != null)
			{
				handler(e);
			}
		}

		/// <summary>
		/// One frame: time; Input.BeginFrame; pending level loads; Start of new scripts; FixedUpdate + Physics.Step
		/// per fixed step; Update; coroutines and Invoke; LateUpdate; EngineUpdate of built-in components; OnGUI;
		/// end-of-frame Destroy; Input.EndFrame.
		/// </summary>
		internal static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			Application.ProcessPendingLevels();
			Scene.RunPendingStarts();
			while (Time.NextFixedStep())
			{
				Time.inFixedStep = true;
				try
				{
					Scene.SendFrameMessage("FixedUpdate");
					Physics.Step();
				}
				finally
				{
					Time.inFixedStep = false;
				}
				Scene.RunPendingStarts();
			}
			Scene.SendFrameMessage("Update");
			Coroutines.Tick();
			Scene.SendFrameMessage("LateUpdate");
			Scene.RunEngineUpdates();
			Scene.SendFrameMessage("OnGUI");
			Scene.ProcessDestroys();
			Input.EndFrame();
			if (Application.quitRequested && !_quitDone)
			{
				Quit();
			}
		}

		private static bool _quitDone;

		/// <summary>Runs n frames.</summary>
		internal static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		/// <summary>OnApplicationPause(paused) to every active script.</summary>
		internal static void Pause(bool paused)
		{
			Scene.SendToAll("OnApplicationPause", paused, true);
		}

		/// <summary>The application ends: OnApplicationQuit to every active script, then PlayerPrefs are written.</summary>
		internal static void Quit()
		{
			if (_quitDone)
			{
				return;
			}
			_quitDone = true;
			Scene.SendToAll("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		/// <summary>For tests: destroys every object (DontDestroyOnLoad ones too) and clears engine state.</summary>
		internal static void Reset()
		{
			foreach (GameObject root in Scene.Roots())
			{
				if (!root._destroyed)
				{
					Scene.DestroyNow(root);
				}
			}
			Scene.Clear();
			Coroutines.Clear();
			Resources.ClearCache();
			Application.ResetState();
			Time.ResetState();
			PlayerPrefs.ForgetLoaded();
			Object.ForgetAllObjects();
			// the other parts' engine state
			Input.Reset();
			Physics.Reset();
			GUI.ResetState();
			AudioListener.ResetStatics();
			exceptionCount = 0;
			lastException = null;
			_quitDone = false;
		}
	}
}
