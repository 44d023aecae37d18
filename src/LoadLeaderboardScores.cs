using UnityEngine;
using System.Collections.Generic;
using Gree.Unity ;

public class LoadLeaderboardScores {
	/// <summary>
	/// Loads the scores from a leaderboard.
	/// </summary>
	/// <param name="leaderboard">The leaderboard to load.</param>
	/// <returns>A list of the scores.</returns>
	public static List<LeaderboardScore> LoadScores (string leaderboard) {
		List<LeaderboardScore> scores = new List<LeaderboardScore>();
		
		// An unknown leaderboard name gives back an empty list, never null.
		if (!MazeLeaderboardID.id.ContainsKey(leaderboard)) {
			return scores;
		}
		
		return scores;
	}
}
