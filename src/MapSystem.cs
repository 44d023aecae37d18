using UnityEngine;

/// <summary>
/// Manages the field map.
/// </summary>
[AddComponentMenu("Region Map/Map System")]
public class MapSystem : MapEventSubject, ICharacterHandler, IInputHandler, IMapEventHandler
{
	/// <summary>
	/// Radius used both for landmark proximity checks and for picking the landmark nearest a tap.
	/// </summary>
	public float _maxDistanceToNearestLandmark;
	
	/// <summary>
	/// If true, triggers player to enter a landmark when he reaches it
	/// </summary>
	public bool _playerMustBeAtLandmark;
	
	/// <summary>
	/// The paths in the field.
	/// </summary>
	private Region _region;
	
	/// <summary>
	/// The player.
	/// </summary>
	private PlayerMapController _player;
	
	/// <summary>
	/// True if there is a field loaded.
	/// </summary>
	private bool _regionLoaded;
	
	/// <summary>
	/// Pointer to the nearest landmark.
	/// </summary>
	private Landmark _nearestLandmark;
	
	/// <summary>
	/// The current movement delay.
	/// </summary>
	private float _currentDelay;
	
	/// <summary>
	/// The map event pool.
	/// </summary>
	private ObjectPool _mapEventPool;
	
	/// <summary>
	/// Camera for the map view
	/// </summary>
	private Camera _regionCamera;
	
	/// <summary>
	/// The only map object.
	/// </summary>
	private static MapSystem _instance;

	/// <summary>
	/// Gets the map system.
	/// </summary>
	public static MapSystem GetInstance()
	{
		// Resolved lazily with a scene search on first use; stays null if no MapSystem is in the
		// scene, so callers must check.
		if(_instance == null)
		{
			_instance = (MapSystem)GameObject.FindObjectOfType(typeof(MapSystem));
		}
		return _instance;
	}

	/// <summary>
	/// Gets the map region.
	/// </summary>
	/// <returns>
	/// The map region.
	/// </returns>
	public static Region GetMapRegion()
	{
		MapSystem map = GetInstance();
		
		// Both static helpers return null rather than throw when no map system or region exists.
		if (map == null)
		{
			return null;
		}
		
		return map.GetRegion();
	}
	
	/// <summary>
	/// Gets the map paths.
	/// </summary>
	/// <returns>
	/// The map paths.
	/// </returns>
	public static PathList GetMapPaths()
	{
		Region region = GetMapRegion();
		
		if (region == null)
		{
			return null;
		}
		
		return region.GetPathList();
	}

	/// <summary>
	/// Load and initializes all objects of the map.
	/// </summary>
	void Awake()
	{
		_regionLoaded = false;
		
		// The event pool and subject setup must exist before any region or player is loaded, since
		// loading can raise events.
		Init();
		
		GameObject mapCameraObject = GameObject.Find("RegionCamera");
		if (mapCameraObject != null)
		{
			_regionCamera = mapCameraObject.GetComponent<Camera>();
		}
		
		// load the last region we were in
		GameManager gm = GameManager.GetInstance();
		
		// Without a game manager there is no player or region to load, so the camera lookup is the
		// only setup done.
		if (gm == null)
		{
			return;
		}

		string _regionToLoad = gm.GetRecentRegion();

		// With no recent region saved, Egypt is loaded.
		if (_regionToLoad == string.Empty)
		{
			Debug.Log("MapSystem: No previous region saved to load. Using Egypt.");
			_regionToLoad = "Egypt";
		}

		// initialize player
		LoadPlayer(GameManager.GetCurrentPlayer().gameObject.GetComponent<PlayerMapController>());
		// The player must be loaded first because LoadRegion ends by calling MapUpdate on it.
		LoadRegion(_regionToLoad);
	}

	/// <summary>
	/// Initializes the map system.
	/// </summary>
	public void Init()
	{
		_mapEventPool = ObjectPool.CreatePool(ScriptableObject.CreateInstance<MapEvent>(), false);
		_mapEventPool.transform.parent = transform;
		
		InitializeSubject();
	}
	
	/// <summary>
	/// Gets the next map event.
	/// </summary>
	/// <returns>
	/// The next map event.
	/// </returns>
	public MapEvent GetNextMapEvent()
	{
		return (MapEvent)_mapEventPool.GetNextFree();
	}

	/// <summary>
	/// Starts this instance.
	/// </summary>
	void Start()
	{
		// StartMap is skipped if Awake could not load a region, which leaves the map inactive.
		if(_region != null)
		{
			StartMap();
		}
	}
	
	/// <summary>
	/// Marks the region as loaded and unlocks paths; this runs once the start delay expires.
	/// </summary>
	private void DoStartMap()
	{
		_regionLoaded = true;
		
		_region.CheckForUnlockablePaths();
	} 

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if(GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.regionMode)
		{
			return; 
		}

		// The player is updated every frame in region mode, even before the start delay has
		// expired.
		_player.MapUpdate(false);
		
		// Counts down the 0.5 s set by StartMap, e.g. at 60 fps it crosses zero after about 30
		// frames and then enables the map.
		if(_currentDelay > 0)
		{
			_currentDelay -= Time.deltaTime;
			if(_currentDelay <= 0)
			{
				DoStartMap();
			}
		}
		
		if (!_regionLoaded)
		{
			return;
		}
	}

	/// <summary>
	/// Checks to see if the player is near a landmark, so we can give him an option to enter, if he is
	/// </summary>
	public void CheckForNearestLandmark()
	{
		// Set when the nearest landmark changed, either to another landmark or to none.
		bool anyTriggers = false;

		Landmark nearestLandmark = _region.GetNearestLandmark(_player.gameObject.transform.position, _maxDistanceToNearestLandmark);
		if(nearestLandmark != null)
		{
			// Events are raised only when the nearest landmark changes, so staying near the same
			// one sends nothing.
			if(nearestLandmark != _nearestLandmark)
			{
				MapEvent mapEvent = GetInstance().GetNextMapEvent();
				mapEvent.Init(MapEventType.LandmarkEnabled);
				mapEvent.SetSource(this);
				mapEvent.SetTarget(nearestLandmark);
				NotifyListeners(mapEvent, true);
				anyTriggers = true;
			}
		}
		else if(_nearestLandmark != null)
		{
			anyTriggers = true;
		}

		// if there are any changes
		if(anyTriggers && _nearestLandmark != null)
		{
			MapEvent mapEvent = GetInstance().GetNextMapEvent();
			mapEvent.Init(MapEventType.LandmarkDisabled);
			mapEvent.SetSource(this);
			mapEvent.SetTarget(_nearestLandmark);
			NotifyListeners(mapEvent, true);
		}

		// Saved last so the next call compares against this result.
		_nearestLandmark = nearestLandmark;
	}

	public Region GetRegion()
	{
		return _region;
	}
	
	/// <summary>
	/// Loads the region of the specified name.
	/// </summary>
	/// <returns>
	/// False if the region is non-existent.
	/// </returns>
	public bool LoadRegion(string regionName)
	{
		// Asset path follows the pattern Regions/<name>/<name>Region, e.g. "Egypt" loads
		// Regions/Egypt/EgyptRegion.
		Object regionObj = AssetLoader.Load("Regions/"+regionName+"/"+regionName+"Region", typeof(GameObject));
		
		if(regionObj == null)
		{
			Debug.LogError("The region " + regionName + " doesn't exist.");
			return false;
		}
		
		GameObject regionObject = (GameObject)Instantiate(regionObj);
		_region = regionObject.GetComponent<Region>();
		// The region is initialized before its music is read or its saved state is applied by the
		// private LoadRegion.
		_region.InitializeRegion();
		
		gameObject.audio.clip = _region._regionMusic;
		gameObject.audio.Play();
		
		// Parenting the region under this object ties its lifetime to the map system.
		_region.transform.parent = transform;
		LoadRegion();
		
		// update the stats for this object
		StatsTracker.GetInstance().setRegionProgress(regionName, _region.GetRegionProgress(), _region.GetRegionBoastingsCompleted());
		
		_player.MapUpdate(false);
		
		return true;
	}

	/// <summary>
	/// Loads the specified player.
	/// </summary>
	/// <param name='player'>
	/// Player.
	/// </param>
	public void LoadPlayer(PlayerMapController player)
	{
		_player = player;
		_player.InitializeForMap();
		_player.AddListener(this);
	}

	/// <summary>
	/// Resets the player's position to be the first landmark
	/// </summary>
	public void ResetPlayer()
	{
		_player.ResetForMap();
	}

	public void StartMap()
	{
		_nearestLandmark = null;
	
		_region.SetupEffects(this);
		
		// listen for input
		InputManager.GetInstance().GetInput().AddListener(this);
		
		// listen for player movement
		GameManager.GetCurrentPlayer().AddListener(this);

		// Input is accepted only after DoStartMap runs at the end of this delay, because
		// _regionLoaded stays false until then.
		_currentDelay = 0.5f;
	}

	/// <summary>
	/// Finishs the map.
	/// </summary>
	public void FinishMap()
	{
		// Input is unhooked and _regionLoaded cleared before saving, so no tap can move the player
		// while the region is written.
		InputManager.GetInstance().GetInput().RemoveListener(this);
		_regionLoaded = false;
		
		// save player progress
		SaveRegion();

		_player.RemoveListener(this);
		GameManager.GetCurrentPlayer().RemoveListener(this);
		
		_player.DeinitializeForMap();
	}

	/// <summary>
	/// Handles the character event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleCharacterEvent(CharacterEvent e)
	{
		// Reports the event as handled even when ignored, so it is not passed on while the map is
		// still starting.
		if(!_regionLoaded)
		{
			return true;
		}

		_region.CheckForUnlockablePaths();
		
		return true;
	}

	/// <summary>
	/// Handles the touch event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleTouch(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handles the touch down event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleTouchDown(GameInputEvent e)
	{
		// if the map is not relevant
		if(GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.regionMode)
		{
			return false;
		}
		
		// A touch the UI already consumed must not also move the player.
		if(!_regionLoaded || UIManager.GetInstance().MouseEventWasConsumed())
		{
			return false;
		}

		// Uses the main camera, not _regionCamera, to convert the tap into world space.
		Vector3 position = Camera.main.ScreenToWorldPoint(e.GetPosition());
		Landmark nextLandmark = _region.GetNearestLandmark(position, _maxDistanceToNearestLandmark);

		// The tap is still treated as handled so other handlers do not react to it.
		if(nextLandmark == null)
		{
			// do nothing since theres no landmark to move towards
			return true;
		}
		
		// move the player towards this landmark
		_player.SetTarget(_region.GetPathList(), nextLandmark);
		
		return true;
	}
	
	/// <summary>
	/// Launches the landmark popup.
	/// </summary>
	private void LaunchLandmarkPopup(Landmark landmark)
	{
		// if there is a nearest
		if (landmark != null && landmark.HasLevels())
		{
			LandmarkPanel panel = LandmarkPanel.CreateInstance();
			panel.LaunchLandmark(_region, landmark);
		}
	}
	
	/// <summary>
	/// Handles the drag event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleDrag(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handles the end drag event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleEndDrag(GameInputEvent e)
	{
		return false;
	}
	
	/// <summary>
	/// Handles the accelerometer event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleAccelerometer(GameInputEvent e)
	{
		return false;
	}
	
	/// <summary>
	/// Handles a map event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleMapEvent(MapEvent e)
	{
		MapEventType type = e.GetEventType();
		
		// nothing to do
		if(type != MapEventType.PlayerArrived)
		{
			return false;
		}				
		
		// we need to be in region mode to make this require a return state of region mode, because we may be returning from map mode
		
		if (GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.regionMode ||
			GameStateManager.GetInstance().GetReturnState() != GameStateManager.GameState.regionMode)
		{
			return false;
		}

		// The score is updated on every arrival, before the popup check.
		updateLandmarkScore((Landmark)e.GetObject());

		
		// if the player must be in a landmark
		if(!_playerMustBeAtLandmark)
		{
			return true;
		}
		
		LaunchLandmarkPopup((Landmark)e.GetObject());
		
		// Returns false after opening the popup, whereas the branch without a popup returns true.
		return false;
	}

	/// <summary>
	/// Handles the touch held event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleTouchHeld(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handles the touch end event.
	/// </summary>
	/// <returns>
	/// True if the event was handled.
	/// </returns>
	/// <param name='e'>
	/// The event.
	/// </param>
	public bool HandleTouchEnd(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Loads the field.
	/// </summary>
	private void LoadRegion()
	{
		// Applies the saved state of the region; SaveRegion writes it back.
		RegionLoader loader = ScriptableObject.CreateInstance<RegionLoader>();
		loader.LoadObject(_region.gameObject);

		bool europeUnlocked = false;
		bool mayaUnlocked = false;
		bool asiaUnlocked = false;

		if (PlayerPrefs.GetInt("Europe_unlocked", 0) == 1) 
		{
			europeUnlocked = true;
		}
		if (PlayerPrefs.GetInt("Mayan_unlocked", 0) == 1) 
		{
			mayaUnlocked = true;
		}
		
		if (PlayerPrefs.GetInt("Asia_unlocked", 0) == 1) 
		{
			asiaUnlocked = true;
		}

		// Each check shows the unlock panel when a region is beaten but the next one is not yet
		// unlocked; several can fire in one load.
		if (!europeUnlocked && PlayerPrefs.GetInt("Egypt_beat", 0) == 1) {
			NewRegionPanel.CreateRegionUnlock();
		}
		
		if(!mayaUnlocked && PlayerPrefs.GetInt("Europe_beat", 0) == 1)
		{
			NewRegionPanel.CreateRegionUnlock();
		}

		if(!asiaUnlocked && PlayerPrefs.GetInt("Mayan_beat", 0) == 1)
		{
			NewRegionPanel.CreateRegionUnlock();
		}
	}

	/// <summary>
	/// Saves the field.
	/// </summary>
	public void SaveRegion()
	{
		Debug.Log("Saving region: " + _region.gameObject.name);
		RegionSaver saver = ScriptableObject.CreateInstance<RegionSaver>();
		saver.SaveObject(_region.gameObject);
	}

	/// <summary>
	/// Stores and reports the landmark's best score.
	/// </summary>
	/// <param name='landmark'>
	/// A Landmark.
	/// </param>
	private void updateLandmarkScore(Landmark landmark)
	{
		// Unity's implicit bool check treats destroyed landmarks as null.
		if (landmark)
		{
			int currentScore = 0;
			foreach(MazeLevel currentLevel in landmark.GetLevels())
			{
				
				// Levels with no stored score count as 0.
				currentScore += PlayerPrefs.GetInt("score:"+currentLevel._sceneName);
			}
						
			// Stored and reported only when the sum of level scores beats the saved best, so
			// re-entering a landmark does not resubmit an equal score.
			if(currentScore > PlayerPrefs.GetInt("score:"+landmark._landmarkName, 0))
			{
				PlayerPrefs.SetInt("score:"+landmark._landmarkName, currentScore);
		
				// Lookup throws if the landmark name has no leaderboard entry.
				GameCenterBinding.reportScore(currentScore, "" + MazeLeaderboardID.id[landmark._landmarkName]);	
			}
			
		}
	}
	
	public void Hide()
	{
		if (_regionCamera != null)
		{
			// Toggles the whole camera object hierarchy; does nothing if no "RegionCamera" was
			// found in Awake.
			_regionCamera.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void Show()
	{
		if (_regionCamera != null)
		{
			_regionCamera.gameObject.SetActiveRecursively(true);
		}
	}
}
