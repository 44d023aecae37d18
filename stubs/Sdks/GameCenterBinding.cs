// Stand-in for the GameCenter SDK binding (not the SDK): achievements and scores reported are logged and kept here.
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterBinding
{
	private static Dictionary<string, float> _achievements = new Dictionary<string, float>();
	private static List<KeyValuePair<string, long>> _scores = new List<KeyValuePair<string, long>>();

	/// <summary>Reports progress (0-100) on an achievement; the highest progress reported is kept.</summary>
	public static void reportAchievement(string identifier, float percentComplete)
	{
		float old;
		if (!_achievements.TryGetValue(identifier, out old) || percentComplete > old)
		{
			_achievements[identifier] = percentComplete;
		}
		Debug.Log("[GameCenter] reportAchievement " + identifier + " " + percentComplete + "%");
	}

	public static void reportScore(long score, string leaderboardId)
	{
		_scores.Add(new KeyValuePair<string, long>(leaderboardId, score));
		Debug.Log("[GameCenter] reportScore " + score + " to leaderboard " + leaderboardId);
	}

	// ---- State for tests and the Player, and test-only hooks ----

	/// <summary>Achievement id to the highest percent reported.</summary>
	public static IDictionary<string, float> StandInAchievements { get { return _achievements; } }
	/// <summary>Reported scores in order, as (leaderboard id, score).</summary>
	public static IList<KeyValuePair<string, long>> StandInScores { get { return _scores; } }

	public static void TestOnlyReset()
	{
		_achievements.Clear();
		_scores.Clear();
	}
}
