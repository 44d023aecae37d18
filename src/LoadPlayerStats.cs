/*
 * Checks MazeLeaderboardID.id for a "PlayerStats" key, then returns without touching the user.
 */
using UnityEngine;
using Gree.Unity ;

public class LoadPlayerStats {
	#region Public Functions
	public static void LoadStatStringInto (SocialUser user) {
		if (!MazeLeaderboardID.id.ContainsKey("PlayerStats")) {
			return;
		}
	}
	#endregion
}
