// Stand-in for the Flurry analytics SDK (not the SDK): sessions and events are logged and kept here, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	private static bool _sessionOpen;
	private static string _userID;
	private static List<KeyValuePair<string, Dictionary<string, string>>> _events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void onStartSession(string apiKey)
	{
		_sessionOpen = true;
		Debug.Log("[Flurry] onStartSession");
	}

	public static void onEndSession()
	{
		_sessionOpen = false;
		Debug.Log("[Flurry] onEndSession");
	}

	public static void setUserID(string userID)
	{
		_userID = userID;
		Debug.Log("[Flurry] setUserID " + userID);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Dictionary<string, string> copy = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
		_events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in copy)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("[Flurry] logEvent " + eventName + " {" + string.Join(", ", pairs) + "}");
	}

	// ---- State for tests and the Player, and test-only hooks ----

	public static bool StandInSessionOpen { get { return _sessionOpen; } }
	public static string StandInUserID { get { return _userID; } }
	/// <summary>Events logged, in order, as (name, parameters).</summary>
	public static IList<KeyValuePair<string, Dictionary<string, string>>> StandInEvents { get { return _events; } }

	public static void TestOnlyReset()
	{
		_sessionOpen = false;
		_userID = null;
		_events.Clear();
	}
}
