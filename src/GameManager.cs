/*
 * Keeps the current player, social user and selected maze in one singleton that outlives scene
 * loads; the static getters return null until CreateInstance has found or spawned it. Awake
 * compares the stored save version, wipes PlayerPrefs when it is older, records the current
 * version and creates the user. LoadPlayer must run before the recent-region, SetCurrentMaze, save
 * and clear methods, since each dereferences the loaded player. SaveGame starts a coroutine that
 * writes player, stats, party, adventure log and tutorial data and then flushes PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu ("General/Game Manager")]
public class GameManager : MonoBehaviour
{
	public static string GAME_PREFIX = "LoL";
	public static string BASE_HOST = "http://download.publisher.example/LoL/";
	public static string PHP_HOST = "http://app.studio.example/";
	public const float CURRENT_SAVE_VERSION = 1;
	
	private PlayerData _currentPlayer = null;
	private MazeInfo _currentMaze = null;

	public static bool IS_DEBUG_BUILD = false;

	public bool _billingSupported = false;
	
	private SocialUser _currentUser = null;
	private static GameManager _instance = null;

	void Awake ()
	{
		// A missing key reads back as CURRENT_SAVE_VERSION itself, so the wipe below happens only
		// for a stored 0 or an older value, e.g. a stored 0.5 is below 1 and clears every key.
		float current_save_version = PlayerPrefs.GetFloat("saveDataVersion", CURRENT_SAVE_VERSION);
		//if saveDataVersion doesn't exist or our vesion on the phone doesn't match what's in the resources folder
		//delete all their save data
		if(current_save_version == 0 || current_save_version < CURRENT_SAVE_VERSION) PlayerPrefs.DeleteAll();
		//else no matter what, make sure this saveDataVersion is up to date
		PlayerPrefs.SetFloat("saveDataVersion", CURRENT_SAVE_VERSION);
		// SetUser marks the new user's GameObject persistent, so it survives scene loads along
		// with this manager.
		SetUser(SocialUser.CreateUser());
		DontDestroyOnLoad(this.gameObject);
	}
	
	public static void CreateInstance()
	{
		// Reuses a GameManager already in the scene before falling back to the prefab, so repeated
		// calls keep a single instance.
		if (_instance == null)
		{
			_instance = (GameManager)FindObjectOfType(typeof(GameManager));
			if (_instance == null)
			{
				GameObject go = (GameObject)Instantiate(AssetLoader.Load ("Managers/GameManager", typeof (GameObject)));
				_instance = go.GetComponent<GameManager>();
			}
		}
	}

	public static GameManager GetInstance ()
	{
		return _instance;
	}
	
	public static bool Exists ()
	{
		return (_instance != null);
	}
	
	public static PlayerData GetCurrentPlayer ()
	{
		GameManager manager = GetInstance();
		
		if (manager == null)
		{
			return null;
		}
		
		return manager.GetPlayer();
	}
	
	public static SocialUser GetCurrentUser ()
	{		
		GameManager manager = GetInstance();
		
		if (manager == null)
		{
			return null;
		}
		
		return manager.GetUser();
	}
	
	public static MazeInfo GetCurrentMaze ()
	{
		GameManager manager = GetInstance();
		
		if (manager == null)
		{
			return null;
		}
		
		return manager.GetMaze();
	}

	public void SetRecentRegion(string regionName)
	{
		// The key is per character, e.g. a player named Player1 stores under
		// Player1_currentRegion, and AssetsLoaded in the state manager reads the same key.
		PlayerPrefs.SetString(_currentPlayer._characterName + "_currentRegion", regionName);
	}
	
	public string GetRecentRegion()
	{
		return PlayerPrefs.GetString(_currentPlayer._characterName + "_currentRegion", string.Empty);
	}
	
	#region Save Game
	IEnumerator SaveAll()
	{
		// Defers every write to the next frame, after the caller's own work in this frame has run.
		yield return 0;
		
		PlayerPrefs.SetFloat("saveDataVersion", CURRENT_SAVE_VERSION);
		
		PlayerSaver _playerSaver = ScriptableObject.CreateInstance<PlayerSaver>();
		_playerSaver.SaveObject(_currentPlayer.gameObject);
		
		StatsTracker.GetInstance().saveStats();
		
		PartyManager.GetInstance().saveParty();
		
		AdvLogSaver logSaver = ScriptableObject.CreateInstance<AdvLogSaver>();
		logSaver.SaveObject(AdventurersLogManager.GetInstance().gameObject);
		
		TutorialSystem.GetInstance().SaveTutorialSystem();
		
		PlayerPrefs.Save();
	}
	
	#endregion
	
	#region Accessors
	public PlayerData GetPlayer()
	{
		return _currentPlayer;
	}
	
	public SocialUser GetUser()
	{
		return _currentUser;
	}
	
	public void SetUser(SocialUser user)
	{
		_currentUser = user;
		DontDestroyOnLoad(_currentUser.gameObject);
	}
	
	public MazeInfo GetMaze()
	{
		return _currentMaze;
	}
	
	public void SetCurrentMaze(MazeInfo maze)
	{
		_currentPlayer.SetLastLandmark(maze.GetRegionName(), maze.GetLandmarkName(), maze.GetMazeName ());
		_currentMaze = maze;
	}
	
	public void ResetCurrentMaze()
	{
		_currentMaze = null;
	}
	#endregion
	
	void Update()
	{	
	}
	
	public void SaveGame()
	{		
		StartCoroutine(SaveAll());
	}
	
	public void ClearSaveData()
	{
		PlayerPrefs.DeleteAll();
		
		ItemStoreDataBase.getInstance().resetData();
		
		PlayerLoader _playerLoader = ScriptableObject.CreateInstance<PlayerLoader>();
		// Reloads the existing player object after the wipe instead of spawning a new one, then
		// strips the god-mode passive just as LoadPlayer does.
		_playerLoader.LoadObject(_currentPlayer.gameObject);
		
		_currentPlayer.RemovePassiveAbilities(PassiveAbilityType.GodModeCheat);
	}
	
	public PlayerData LoadPlayer(string playerName)
	{
		// The prefab is spawned at the origin, named and its subject initialized before
		// PlayerLoader runs on it.
		GameObject playerObject = (GameObject)Instantiate(AssetLoader.Load("Player/PlayerObject", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		_currentPlayer = playerObject.GetComponent<PlayerData>();
		_currentPlayer._characterName = playerName;
		_currentPlayer.InitializeSubject();
		
		PlayerLoader _playerLoader = ScriptableObject.CreateInstance<PlayerLoader>();
		_playerLoader.LoadObject(_currentPlayer.gameObject);
		
		_currentPlayer.RemovePassiveAbilities(PassiveAbilityType.GodModeCheat);
		
		DontDestroyOnLoad(_currentPlayer.gameObject);
		
		// The party manager is created on demand and bound to the user made in Awake.
		if(!PartyManager.Exists())
		{
			PartyManager.CreateInstance();
		}
		
		PartyManager.GetInstance().InitializeWithUser(_currentUser);
		
		return _currentPlayer;
	}
}
