// Stand-in for the Android "lights out" plugin (not the plugin): dims the system bars on a device; here it logs that it would.
using UnityEngine;

public class AndroidLightsOut : MonoBehaviour
{
	private static bool _lightsOut;

	private void Start()
	{
		_lightsOut = true;
		Debug.Log("[AndroidLightsOut] system bars dimmed");
	}

	// ---- State for tests and the Player, and test-only hooks ----

	public static bool StandInLightsOut { get { return _lightsOut; } }

	public static void TestOnlyReset()
	{
		_lightsOut = false;
	}
}
