// The game's leaderboard ids: one per maze scene, one per landmark and one for the player stats blob.
using System.Collections.Generic;

public class MazeLeaderboardID
{
	#region Public Variables
	/// <summary>
	/// Filled on first use of the class; calling initDictionary again replaces it. Keys are
	/// "PlayerStats", maze scene names and landmark names.
	/// </summary>
	public static Dictionary<string, int> id;
	#endregion
	
	static MazeLeaderboardID () {
		initDictionary ();
	}
	
	/// <summary>
	/// Scene name prefix of each region's mazes and the number of landmarks the region holds.
	/// Maze scenes are named Prefix_LL_MM (landmark, then maze, two digits each), e.g. Egypt_02_01.
	/// </summary>
	private static string[] REGION_PREFIXES = { "Egypt", "Medieval", "Mayan", "Asian" };
	private static int[] REGION_LANDMARKS = { 5, 5, 6, 7 };
	private static int MAZES_PER_LANDMARK = 6;
	
	/// <summary>
	/// Landmark leaderboards, keyed by Landmark._landmarkName.
	/// </summary>
	private static string[] LANDMARK_NAMES = { "The \"Great\" Sphinx", "Pyramid of Giza", "Castle Keep", "Temple of the Sun", "The Great Wall" };
	
	#region Public Functions
	public static void initDictionary () {
		id = new Dictionary<string, int> ();
		int nextId = 1;
		id.Add ("PlayerStats", nextId++);
		
		for (int region = 0; region < REGION_PREFIXES.Length; region++) {
			for (int landmark = 1; landmark <= REGION_LANDMARKS[region]; landmark++) {
				for (int maze = 1; maze <= MAZES_PER_LANDMARK; maze++) {
					id.Add (REGION_PREFIXES[region] + "_" + landmark.ToString ("00") + "_" + maze.ToString ("00"), nextId++);
				}
			}
		}
		
		foreach (string landmarkName in LANDMARK_NAMES) {
			id.Add (landmarkName, nextId++);
		}
	}
	#endregion
}
