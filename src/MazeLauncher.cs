// The game's maze launcher: loads a maze scene and sets up, suspends and tears down maze play around it.
using UnityEngine;

/// <summary>
/// Sits beside GameStateManager, which drives it: LaunchMaze loads the maze scene, InitializeMaze
/// runs once the maze is built (LevelLoader through StartInMaze), PrepareForCombat and
/// ResetInMaze take the player out of the maze for the pre-battle screen or a fight and put it
/// back, and FinishMaze records the result and tears the maze mode down.
/// </summary>
public class MazeLauncher : MonoBehaviour
{
	/// <summary>
	/// Scene name prefix of each region's mazes, in region bundle order (Region1 to Region4).
	/// </summary>
	private static string[] REGION_SCENE_PREFIXES = { "Egypt", "Medieval", "Mayan", "Asian" };
	
	/// <summary>
	/// Region names as MazeInfo keeps them, in the same order.
	/// </summary>
	private static string[] REGION_NAMES = { "Egypt", "Europe", "Mayan", "Asia" };
	
	private static AssetLoader.BundleID[] REGION_BUNDLES = {
		AssetLoader.BundleID.REGION1,
		AssetLoader.BundleID.REGION2,
		AssetLoader.BundleID.REGION3,
		AssetLoader.BundleID.REGION4
	};
	
	private string _mazeScene = null;
	
	/// <summary>
	/// Set once this run's completion info is stored, so a second one is not counted twice.
	/// </summary>
	private bool _completionRecorded = false;
	
	// Where the player stood in the maze before it was taken out for a fight.
	private bool _hasMazePose = false;
	private Vector3 _mazePosition;
	private Quaternion _mazeRotation;
	private Vector3 _mazeScale;
	private Transform _mazeParent;
	
	/// <summary>
	/// Loads the maze scene from its region's bundle. Once the scene is built its LevelLoader
	/// calls GameStateManager.StartInMaze, which comes back to InitializeMaze.
	/// </summary>
	public void LaunchMaze(string scene)
	{
		_mazeScene = scene;
		_completionRecorded = false;
		_hasMazePose = false;
		
		Debug.Log("Launching maze " + scene);
		AssetLoader.LoadLevel(scene, AssetLoader.LevelLoadingEnum.NORMAL, GetMazeBundle(scene));
	}
	
	/// <summary>
	/// Starts maze play in the loaded scene: the maze system (timer, gold share, win and loss) and
	/// the maze HUD, with the player standing still and ready for taps.
	/// </summary>
	public void InitializeMaze()
	{
		if (_mazeScene == null)
		{
			// The scene was loaded directly rather than through LaunchMaze.
			_mazeScene = Application.loadedLevelName;
		}
		_completionRecorded = false;
		_hasMazePose = false;
		
		// A maze system placed in the scene is not initialized by GetInstance, so it is done here;
		// for one made from the prefab this repeats harmlessly (listeners are not doubled).
		MazeSystem mazeSystem = MazeSystem.GetInstance();
		mazeSystem.Initilize();
		
		MazePanel.GetInstance().Show();
		
		PlayerData player = GameManager.GetCurrentPlayer();
		if (player != null)
		{
			TapControl tapControl = player.GetComponent<TapControl>();
			if (tapControl != null)
			{
				tapControl.enabled = true;
				tapControl.ResetNavigationState();
			}
		}
	}
	
	/// <summary>
	/// Ends the maze. The completion info (null when the player died or left) is stored in the
	/// current MazeInfo, then the maze system and HUD are taken down. Returns true when the game
	/// should go back to the region; false for a second completion of the same run, which is
	/// ignored.
	/// </summary>
	public bool FinishMaze(MazeCompletionInfo info)
	{
		if (info != null)
		{
			if (_completionRecorded)
			{
				Debug.LogWarning("Maze " + _mazeScene + " already finished");
				return false;
			}
			_completionRecorded = true;
			
			MazeInfo maze = GameManager.GetCurrentMaze();
			if (maze != null)
			{
				maze.SetMazeInfo(info);
			}
		}
		
		PlayerData player = GameManager.GetCurrentPlayer();
		if (player != null)
		{
			RestoreMazePose(player);
			StopPlayer(player);
		}
		
		MazeSystem mazeSystem = (MazeSystem)FindObjectOfType(typeof(MazeSystem));
		if (mazeSystem != null)
		{
			// Marked finished so no late player event (health reset on leaving) restarts a loss
			// before the object is gone.
			mazeSystem.finishedMaze = true;
			Destroy(mazeSystem.gameObject);
		}
		
		if (MazePanel.Exists())
		{
			MazePanel.GetInstance().DestroyElement();
		}
		
		Debug.Log("Finished maze " + _mazeScene);
		_mazeScene = null;
		return true;
	}
	
	/// <summary>
	/// Puts the player back in the maze after fleeing, bargaining or a fight: back where it
	/// stood, still, with taps working and the HUD shown. Safe to call more than once.
	/// </summary>
	public void ResetInMaze()
	{
		PlayerData player = GameManager.GetCurrentPlayer();
		if (player == null)
		{
			return;
		}
		
		RestoreMazePose(player);
		StopPlayer(player);
		
		TapControl tapControl = player.GetComponent<TapControl>();
		if (tapControl != null)
		{
			tapControl.enabled = true;
		}
		
		if (MazePanel.Exists())
		{
			MazePanel.GetInstance().Show();
		}
	}
	
	/// <summary>
	/// Takes the player out of maze play before the pre-battle screen or a fight moves it: its
	/// maze pose is remembered (the first call only, until ResetInMaze), its walk is stopped,
	/// taps are switched off and the HUD is hidden.
	/// </summary>
	public void PrepareForCombat()
	{
		PlayerData player = GameManager.GetCurrentPlayer();
		if (player == null)
		{
			return;
		}
		
		if (!_hasMazePose)
		{
			_mazePosition = player.transform.position;
			_mazeRotation = player.transform.rotation;
			_mazeScale = player.transform.localScale;
			_mazeParent = player.transform.parent;
			_hasMazePose = true;
		}
		
		StopPlayer(player);
		
		TapControl tapControl = player.GetComponent<TapControl>();
		if (tapControl != null)
		{
			tapControl.enabled = false;
		}
		
		if (MazePanel.Exists())
		{
			MazePanel.GetInstance().Hide();
		}
	}
	
	private void RestoreMazePose(PlayerData player)
	{
		if (!_hasMazePose)
		{
			return;
		}
		player.transform.parent = _mazeParent;
		player.transform.position = _mazePosition;
		player.transform.rotation = _mazeRotation;
		player.transform.localScale = _mazeScale;
		_hasMazePose = false;
	}
	
	/// <summary>
	/// Drops the player's path and footprints and stops its walk.
	/// </summary>
	private void StopPlayer(PlayerData player)
	{
		TapControl tapControl = player.GetComponent<TapControl>();
		if (tapControl != null)
		{
			tapControl.ResetNavigationState();
		}
		CharacterMovement movement = player.GetComponent<CharacterMovement>();
		if (movement != null && movement.moving)
		{
			movement.stopMovement();
		}
	}
	
	/// <summary>
	/// The region bundle holding a maze scene, from the scene's name or else the current maze's
	/// region. Scenes of no known region load as base scenes.
	/// </summary>
	private AssetLoader.BundleID GetMazeBundle(string scene)
	{
		for (int i = 0; i < REGION_SCENE_PREFIXES.Length; i++)
		{
			if (scene.StartsWith(REGION_SCENE_PREFIXES[i] + "_"))
			{
				return REGION_BUNDLES[i];
			}
		}
		
		MazeInfo maze = GameManager.GetCurrentMaze();
		if (maze != null)
		{
			for (int i = 0; i < REGION_NAMES.Length; i++)
			{
				if (maze.GetRegionName() == REGION_NAMES[i])
				{
					return REGION_BUNDLES[i];
				}
			}
		}
		return AssetLoader.BundleID.BASE_SCENES;
	}
}
