// Stand-in for the OpenFeint SDK (not the SDK): sign-in, achievements, leaderboards, game feed and friends list, logged and kept here.
//
// Settings (environment):
//   OPENFEINT_USER          "id|name" of the signed-in player. When set, the player is signed in one
//                           frame after the game starts listening (CallbackFetcherOpenFeint.
//                           OnUserLoggedInToOF), as the SDK signs in a player who approved it before.
//                           Unset: nobody signs in; localUserID and localUserName stay null.
//   OPENFEINT_FRIENDS_FILE  path of the friends list GetFriendsList returns. Plain text, one friend
//                           per line, fields separated by '|':
//                               id|name|profilePictureUrl|blob
//                           blob is the friend's stat string as PlayerStatData.GenerateStatsString
//                           writes it (';'-separated: last play date;level;gold;region;landmark;
//                           maze;progress;boastings;equipment). Fields left out are empty. Blank
//                           lines and lines starting with '#' are skipped. Unset or missing file:
//                           no friends.
// Each entry of the list reaches the game as a Hashtable { "user": { "id", "name",
// "profilePictureUrl" }, "blob": string }, one frame after the request, and only for a signed-in
// player. The game feed shows (OnGameFeedShown) only for a signed-in player; the dashboard is a
// network screen that is not rebuilt: launching it is logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class OpenFeint
{
	public enum eDashboardPage
	{
		FindFriends,
	}

	private static string _localUserID;
	private static string _localUserName;
	private static bool _loginScheduled;
	private static bool _gameFeedShown;
	private static bool _loadingAnimationShown;
	private static HashSet<long> _unlockedAchievements = new HashSet<long>();
	private static List<KeyValuePair<long, long>> _submittedScores = new List<KeyValuePair<long, long>>();
	private static Dictionary<long, string> _blobs = new Dictionary<long, string>();
	private static List<string> _notifications = new List<string>();
	private static string _lastDashboard;

	/// <summary>The signed-in player's id; null when nobody is signed in.</summary>
	public static string localUserID
	{
		get { return _localUserID; }
	}

	/// <summary>The signed-in player's name; null when nobody is signed in.</summary>
	public static string localUserName
	{
		get { return _localUserName; }
	}

	public static void UnlockAchievement(long achievementId)
	{
		bool isNew = _unlockedAchievements.Add(achievementId);
		Debug.Log("[OpenFeint] UnlockAchievement " + achievementId + (isNew ? string.Empty : " (already unlocked)"));
	}

	public static void SubmitHighScore(long score, long leaderboardId)
	{
		_submittedScores.Add(new KeyValuePair<long, long>(leaderboardId, score));
		Debug.Log("[OpenFeint] SubmitHighScore " + score + " to leaderboard " + leaderboardId);
	}

	public static void SubmitBlobScore(long leaderboardId, string blob)
	{
		_blobs[leaderboardId] = blob;
		Debug.Log("[OpenFeint] SubmitBlobScore leaderboard " + leaderboardId + " blob \"" + blob + "\"");
	}

	public static void LaunchDashboard()
	{
		_lastDashboard = "Dashboard";
		Debug.Log("[OpenFeint] LaunchDashboard (no dashboard here)");
	}

	public static void LaunchDashboard(eDashboardPage page)
	{
		_lastDashboard = page.ToString();
		Debug.Log("[OpenFeint] LaunchDashboard " + page + " (no dashboard here)");
	}

	public static void LaunchDashboardWithLeaderboardID(long leaderboardId)
	{
		_lastDashboard = "Leaderboard " + leaderboardId;
		Debug.Log("[OpenFeint] LaunchDashboardWithLeaderboardID " + leaderboardId + " (no dashboard here)");
	}

	public static void ShowGameFeed()
	{
		if (_localUserID == null)
		{
			Debug.Log("[OpenFeint] ShowGameFeed: nobody signed in, no feed");
			return;
		}
		Debug.Log("[OpenFeint] ShowGameFeed");
		if (!_gameFeedShown)
		{
			_gameFeedShown = true;
			SdkCallbackRunner.Later(CallbackFetcherOpenFeint.RaiseGameFeedShown);
		}
	}

	public static void HideGameFeed()
	{
		Debug.Log("[OpenFeint] HideGameFeed");
		if (_gameFeedShown)
		{
			_gameFeedShown = false;
			SdkCallbackRunner.Later(CallbackFetcherOpenFeint.RaiseGameFeedHid);
		}
	}

	public static void ShowLoadingAnimation()
	{
		_loadingAnimationShown = true;
		Debug.Log("[OpenFeint] ShowLoadingAnimation");
	}

	public static void HideLoadingAnimation()
	{
		_loadingAnimationShown = false;
		Debug.Log("[OpenFeint] HideLoadingAnimation");
	}

	public static void InGameNotification(string text)
	{
		_notifications.Add(text);
		Debug.Log("[OpenFeint] InGameNotification \"" + text + "\"");
	}

	public static void RegisterGreyStripe()
	{
		Debug.Log("[OpenFeint] RegisterGreyStripe");
	}

	/// <summary>
	/// Asks for the signed-in player's friends; the answer comes one frame later through
	/// CallbackFetcherOpenFeint.OnFriendsScoresLoaded.
	/// </summary>
	public static void GetFriendsList()
	{
		if (_localUserID == null)
		{
			Debug.Log("[OpenFeint] GetFriendsList: nobody signed in");
			return;
		}
		ArrayList friends = ReadFriendsFile(Environment.GetEnvironmentVariable("OPENFEINT_FRIENDS_FILE"));
		Debug.Log("[OpenFeint] GetFriendsList: " + friends.Count + " friends");
		SdkCallbackRunner.Later(delegate { CallbackFetcherOpenFeint.RaiseFriendsScoresLoaded(friends); });
	}

	private static ArrayList ReadFriendsFile(string path)
	{
		ArrayList list = new ArrayList();
		if (string.IsNullOrEmpty(path))
		{
			return list;
		}
		if (!File.Exists(path))
		{
			Debug.LogWarning("[OpenFeint] friends file not found: " + path);
			return list;
		}
		foreach (string rawLine in File.ReadAllLines(path))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] fields = line.Split(new char[] { '|' }, 4);
			Hashtable user = new Hashtable();
			user["id"] = fields[0].Trim();
			user["name"] = fields.Length > 1 ? fields[1].Trim() : string.Empty;
			user["profilePictureUrl"] = fields.Length > 2 ? fields[2].Trim() : string.Empty;
			Hashtable entry = new Hashtable();
			entry["user"] = user;
			entry["blob"] = fields.Length > 3 ? fields[3].Trim() : string.Empty;
			list.Add(entry);
		}
		return list;
	}

	/// <summary>
	/// Signs in the player OPENFEINT_USER names, once, one frame after the game listens.
	/// </summary>
	internal static void ScheduleLoginFromSetting()
	{
		if (_loginScheduled || _localUserID != null)
		{
			return;
		}
		string setting = Environment.GetEnvironmentVariable("OPENFEINT_USER");
		if (string.IsNullOrEmpty(setting))
		{
			return;
		}
		_loginScheduled = true;
		string[] fields = setting.Split('|');
		string id = fields[0].Trim();
		string name = fields.Length > 1 ? fields[1].Trim() : id;
		SdkCallbackRunner.Later(delegate { LogIn(id, name); });
	}

	private static void LogIn(string id, string name)
	{
		_localUserID = id;
		_localUserName = name;
		Debug.Log("[OpenFeint] signed in " + id + " (" + name + ")");
		CallbackFetcherOpenFeint.RaiseUserLoggedIn(id);
	}

	// ---- State for tests and the Player (read-only views) and test-only hooks ----

	public static bool StandInIsLoggedIn { get { return _localUserID != null; } }
	public static bool StandInGameFeedShown { get { return _gameFeedShown; } }
	public static bool StandInLoadingAnimationShown { get { return _loadingAnimationShown; } }
	public static ICollection<long> StandInUnlockedAchievements { get { return _unlockedAchievements; } }
	/// <summary>Submitted high scores in order, as (leaderboard id, score).</summary>
	public static IList<KeyValuePair<long, long>> StandInSubmittedScores { get { return _submittedScores; } }
	/// <summary>The last blob submitted per leaderboard id.</summary>
	public static IDictionary<long, string> StandInBlobs { get { return _blobs; } }
	public static IList<string> StandInNotifications { get { return _notifications; } }
	/// <summary>The last dashboard page launched, or null.</summary>
	public static string StandInLastDashboard { get { return _lastDashboard; } }

	/// <summary>Test-only: signs a player in now and raises OnUserLoggedInToOF at once.</summary>
	public static void TestOnlyLogIn(string id, string name)
	{
		LogIn(id, name);
	}

	/// <summary>Test-only: signs the player out now and raises OnUserLoggedOutOfOF at once.</summary>
	public static void TestOnlyLogOut()
	{
		string id = _localUserID;
		_localUserID = null;
		_localUserName = null;
		_gameFeedShown = false;
		Debug.Log("[OpenFeint] signed out " + id);
		CallbackFetcherOpenFeint.RaiseUserLoggedOut(id);
	}

	/// <summary>Test-only: forgets all state and the event subscribers.</summary>
	public static void TestOnlyReset()
	{
		_localUserID = null;
		_localUserName = null;
		_loginScheduled = false;
		_gameFeedShown = false;
		_loadingAnimationShown = false;
		_unlockedAchievements.Clear();
		_submittedScores.Clear();
		_blobs.Clear();
		_notifications.Clear();
		_lastDashboard = null;
		CallbackFetcherOpenFeint.ClearSubscribers();
	}
}

/// <summary>
/// The events the OpenFeint SDK raises back into the game.
/// </summary>
public static class CallbackFetcherOpenFeint
{
	public delegate void UserLogInEventHandler(string userID);
	public delegate void FriendsScoresLoaded(ArrayList scores);
	public delegate void GameFeedShown();
	public delegate void GameFeedHid();

	private static UserLogInEventHandler _loggedIn;

	/// <summary>Raised when a player signs in; listening starts the OPENFEINT_USER sign-in.</summary>
	public static event UserLogInEventHandler OnUserLoggedInToOF
	{
		add
		{
			_loggedIn += value;
			OpenFeint.ScheduleLoginFromSetting();
		}
		remove { _loggedIn -= value; }
	}

	public static event UserLogInEventHandler OnUserLoggedOutOfOF;
	public static event FriendsScoresLoaded OnFriendsScoresLoaded;
	public static event GameFeedShown OnGameFeedShown;
	public static event GameFeedHid OnGameFeedHid;

	internal static void RaiseUserLoggedIn(string userID)
	{
		if (_loggedIn != null)
		{
			_loggedIn(userID);
		}
	}

	internal static void RaiseUserLoggedOut(string userID)
	{
		if (OnUserLoggedOutOfOF != null)
		{
			OnUserLoggedOutOfOF(userID);
		}
	}

	internal static void RaiseFriendsScoresLoaded(ArrayList scores)
	{
		if (OnFriendsScoresLoaded != null)
		{
			OnFriendsScoresLoaded(scores);
		}
	}

	internal static void RaiseGameFeedShown()
	{
		if (OnGameFeedShown != null)
		{
			OnGameFeedShown();
		}
	}

	internal static void RaiseGameFeedHid()
	{
		if (OnGameFeedHid != null)
		{
			OnGameFeedHid();
		}
	}

	internal static void ClearSubscribers()
	{
		_loggedIn = null;
		OnUserLoggedOutOfOF = null;
		OnFriendsScoresLoaded = null;
		OnGameFeedShown = null;
		OnGameFeedHid = null;
	}
}
