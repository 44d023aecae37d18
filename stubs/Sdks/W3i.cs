// Stand-in for the W3i app-install tracking SDK (not the SDK): init is logged and kept, nothing is sent.
using UnityEngine;

public static class W3iAndroid
{
	private static string _appName;

	public static void init(int appId, string publisherName, string appName, string packageName, bool debug)
	{
		_appName = appName;
		Debug.Log("[W3i] init app " + appId + " \"" + appName + "\" (" + packageName + ") by " + publisherName + (debug ? " debug" : string.Empty));
	}

	// ---- State for tests and the Player, and test-only hooks ----

	public static bool StandInInitialized { get { return _appName != null; } }

	public static void TestOnlyReset()
	{
		_appName = null;
	}
}
