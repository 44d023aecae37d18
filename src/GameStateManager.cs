/*
 * Moves the game between world map, region, maze and combat, hiding each change behind curtains
 * and announcing it to listeners through GameStateEvents. A Start method records nextState and
 * returnState and closes the curtains with a delegate that shows loading and loads a scene or
 * maze; OnLevelLoaded or StartInMaze then opens them, and the opening delegate applies nextState
 * through SetNextGameState. CurtainsChangedState is the curtains' callback and runs whichever
 * delegate is stored for that direction. returnState decides where EndCombat and
 * StartCombatTutorial send the player, and Pause and UnPause keep previousState. Awake builds the
 * persistent loading, curtain, sword and pause objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CombatLauncher))]
[RequireComponent(typeof(MazeLauncher))]
public class GameStateManager : GameStateEventSubject, IUIHandler
{
	/// <summary>
	/// paused and unpaused are transient: UnPause broadcasts unpaused and then at once the state
	/// saved before pausing.
	/// </summary>
	public enum GameState
	{
		none = 0,
		worldMapMode = 1,
		regionMode = 2,
		mazeMode = 3,
		combatMode = 4,
		paused = 5,
		unpaused = 6,
		assetLoadingMode = 7
	};

	public string _currentLoadedMaze = null;
	
	/// <summary>
	/// returnState is where combat goes back to; the world map, region and StartInMaze paths set
	/// it, and EndCombat and StartCombatTutorial read it.
	/// </summary>
	private GameState returnState;
	private GameState gameState;
	/// <summary>
	/// previousState is what UnPause restores; nextState waits for the curtains to open, and
	/// SetGameState resets it to none after every change.
	/// </summary>
	private GameState previousState;
	private GameState nextState;
	
	private CombatLauncher combatLauncher;
	private MazeLauncher mazeLauncher;
	
	private Curtains curtains = null;
	
	private AnimatedUIElement combatSwordsLoader;
	
	/// <summary>
	/// Run by CurtainsChangedState when the curtains finish opening or closing; a null delegate
	/// means nothing extra happens.
	/// </summary>
	private CurtainDelegate _openCurtainDelegate = null;
	private CurtainDelegate _closedCurtainDelegate = null;
	
	private bool muted = false;
	
	private PausePanel _pausePanel = null;

	public bool isMuted
	{
		// Drives the global listener volume, so muting silences all audio and unmuting forces full
		// volume 1 whatever level was set before.
		set
		{
			muted = value;
			if (value)
			{
				AudioListener.volume = 0;
			}
			else
			{
				AudioListener.volume = 1;
			}
		}
		get
		{
			return muted;
		}
	}

	void Awake()
	{
		_closedCurtainDelegate = null;
		_openCurtainDelegate = null;
		
		InitializeSubject();
		
		returnState = GameState.none;
		combatLauncher = gameObject.GetComponent <CombatLauncher>();
		mazeLauncher = gameObject.GetComponent <MazeLauncher>();
		
		// Every object built here is kept across scene loads, as the manager itself is.
		DontDestroyOnLoad(gameObject);
		
		GameObject _loadingTextInstance;
		_loadingTextInstance = (GameObject)Instantiate(AssetLoader.Load("LoadingThings/LoadingText", typeof(GameObject)));
		
		_loadingTextEmitter = _loadingTextInstance.GetComponent<ParticleEmitter>();
		_loadingTextEmitter.emit = false;
		_loadingTextEmitter.transform.position = 
			UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.1f, 0.1f), 0.1f);
		
		DontDestroyOnLoad(_loadingTextInstance);
		
		curtains = Curtains.CreateCurtains();
		// Curtain movement reports back through CurtainsChangedState, which runs the delegate
		// stored by OpenCurtains or CloseCurtains.
		curtains.CurtainsChanged += CurtainsChangedState;
		DontDestroyOnLoad(curtains.gameObject);
		
		GameObject combatClashInstance;
		combatClashInstance = (GameObject)Instantiate(AssetLoader.Load("UI/Transitions/CombatClash", typeof(GameObject)));
		
		combatSwordsLoader = combatClashInstance.GetComponent<AnimatedUIElement>();
		combatSwordsLoader._changeRate = 0.05f; 
		combatSwordsLoader.Initialize();
		combatSwordsLoader.SetToStretch(true);
		combatSwordsLoader.SetPixelDimensions(512, 512);
		combatSwordsLoader.SetRelativeScreenPosition(new Vector2(0.5f, 0.8f), 18);
		DontDestroyOnLoad(combatSwordsLoader);
		
		_pausePanel = PausePanel.CreatePausePanel();
		DontDestroyOnLoad(_pausePanel);
	}
	
	public void Init()
	{
	}
	
	/// <summary>
	/// movedUp true means the curtains finished opening. The closed delegate runs once and is then
	/// cleared, while the open delegate stays stored until OpenCurtains replaces it.
	/// </summary>
	public void CurtainsChangedState(bool movedUp)
	{
		if (movedUp)
		{
			if (_openCurtainDelegate != null)
			{
				_openCurtainDelegate();
			}
		}
		else
		{
			if (_closedCurtainDelegate != null)
			{
				_closedCurtainDelegate();
				_closedCurtainDelegate = null;
			}
		}
	}
	
	void Update()
	{		
		// Escape requests the gamequit content and shows a yes/no box; this manager listens to the
		// box, so the answer comes back through HandleUIEvent.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			PlayHavenManager.instance.ContentRequest("gamequit");
			MessageBox messageBox = MessageBox.CreateMessageBox("Are you sure you want to quit?", "Yes", "No");
			messageBox.AddListener(this);
		}
	}
	
	public bool HandleUIEvent(UIEvent e)
	{
		// Quits only when the message box was answered with true; every event, including any other
		// answer, returns true.
		if ((e.GetEventType() == UIEventType.MessageBoxAnswered) &&
		    ((bool)e.GetObject() == true))
		{
			Application.Quit();
		}
		
		return true;
	}
	
	private void SetNextGameState()
	{
		// Does nothing while nextState is none, and SetGameState resets it, so a second call after
		// a change is a no-op.
		if (nextState != GameState.none)
		{
			SetGameState(nextState);
		}
	}
	
	public void SetGameState(GameState state)
	{
		// Only gameState and nextState change here; previousState and returnState are left to the
		// callers, and listeners get a StateChanged event carrying the new state.
		gameState = state;
		
		GameStateEvent eventObject;
		eventObject = ScriptableObject.CreateInstance<GameStateEvent>();
		eventObject.Init(GameStateEventType.StateChanged);
		eventObject.SetSource(this);
		eventObject.SetObject(gameState);
		
		NotifyListeners(eventObject, true);
		
		nextState = GameState.none;
	}
	
	public GameState GetGameState()
	{
		return gameState;
	}
	
	public GameState GetPreviousState()
	{
		return previousState;
	}
	
	public GameState GetReturnState()
	{
		return returnState;
	}
	
	private static GameStateManager _instance = null;
	
	public static bool Exists()
	{
		return _instance != null;
	}
	
	public static void CreateInstance()
	{
		// Reuses a manager already in the scene, else spawns the prefab; GetInstance returns null
		// until this runs.
		if (_instance == null)
		{
			_instance = (GameStateManager)FindObjectOfType(typeof(GameStateManager));
			if (_instance == null)
			{
				GameObject go = (GameObject)Instantiate(AssetLoader.Load("Managers/GameStateManager", typeof(GameObject)));
				_instance = go.GetComponent<GameStateManager>();
			}
		}
	}
	
	public static GameStateManager GetInstance()
	{
		return _instance;
	}
	
	/// <summary>
	/// Called from AssetsLoaded's closing-curtain delegate, which reads the loaded player's recent
	/// region right after this returns, so LoadPlayer has to stay in here. Each call adds another
	/// purchase handler.
	/// </summary>
	public void LoadManagers()
	{
		TexturePacker.CreateInstance();
		CrystalBuyer.init();
		
		PlayHavenManager.instance.OnPurchasePresented += HandlePlayHavenManagerinstanceOnPurchasePresented;
		
		StatsTracker.CreateInstance();
		AchievementsManager.CreateInstance();
		
		ItemStoreDataBase.CreateInstance();
		
		// temporarily create there player and party for testing purposes
		GameManager.GetInstance().LoadPlayer("Player1");

		GestureManager.CreateInstance();
		TutorialSystem.CreateInstance();
		BoastingManager.CreateInstance();
		NotificationManager.CreateInstance();
		AdventurersLogManager.CreateInstance();
		FutureEventsManager.CreateInstance();
		FutureEventsManager.GetInstance().RecheckActiveEvents();
	}
	
	/// <summary>
	/// OnLevelLoaded is subscribed so each scene load can open the curtains. The choice between the
	/// recent region and the world map is made after LoadManagers, because the player only exists
	/// once that has run.
	/// </summary>
	public void AssetsLoaded()
	{
		//-- Now we know we'll have to wait for the next level to load, so show a loading screen & subscribe to the event
		AssetLoader.GetInstance().LevelLoadedCallback += OnLevelLoaded;
		
		//-- Setting the screen sleep timeout to ALWAYS
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	
		//-- Run through managers to create
		//-- We aren't going to destroy managers from scene to scene,
		//-- so don't create them on regionmap create them now
		CurtainDelegate tempDelegate = delegate()
		{
			// Runs once the curtains are down, or at once if they already were.
			ShowLoadingScreen();
			LoadManagers();			
			
			// The key is <characterName>_currentRegion, the one GameManager's SetRecentRegion
			// writes, so any stored region skips the world map.
			if (!PlayerPrefs.GetString(GameManager.GetCurrentPlayer()._characterName + "_currentRegion", string.Empty).Equals(string.Empty))
			{
				StartRecentRegion();
			}
			else
			{
				StartWorldMap();
			}
		};
		
		CloseCurtains(tempDelegate);
	}
	
	private void LaunchDirectlyIntoMaze()
	{
		// Builds three boasting goals, TakeNoDamage, EnemiesKilled with desired value 5 and
		// OpenDoors with 6, plus a fixed maze record, then starts that maze scene.
		List<Boasting> boastingList = new List<Boasting>();
		
		Boasting boasting = new Boasting();
		boasting._boastingType = BoastingType.TakeNoDamage;
		BoastingSetup.SetupBoasting(boasting);
		boastingList.Add(boasting);
		
		Boasting boasting2 = new Boasting();
		boasting2._boastingType = BoastingType.EnemiesKilled;
		BoastingSetup.SetupBoasting(boasting2);
		boasting2._condition._desiredValue = 5;
		boastingList.Add(boasting2);
		
		Boasting boasting3 = new Boasting();
		boasting3._boastingType = BoastingType.OpenDoors;
		BoastingSetup.SetupBoasting(boasting3);
		boasting3._condition._desiredValue = 6;
		boastingList.Add(boasting3);
		
		MazeInfo _maze = ScriptableObject.CreateInstance<MazeInfo>();
		_maze.Initialize("Egypt", "The \"Great\" Sphinx", "Scarabed Knees", false, false, 0, boastingList, 1, 181, false);
		GameManager.GetInstance().SetCurrentMaze(_maze);
		
		StartMaze("Egypt_02_01");
	}
	
	public void StartWorldMap()
	{
		PlayerPanel.GetInstance().Hide();
		ResourcePanel.GetInstance().Hide();
		HomePanel.GetInstance().Hide();
		
		MapSystem _mapSystem = MapSystem.GetInstance();
		if (_mapSystem != null)
		{
			_mapSystem.FinishMap();
		}

		// Nothing is broadcast yet; the world map state is applied when OnLevelLoaded opens the
		// curtains with the default delegate.
		nextState = GameState.worldMapMode;
		returnState = GameState.worldMapMode;
		
		CurtainDelegate tempDelegate = delegate()
		{
			ShowLoadingScreen();
			AssetLoader.LoadLevel("WorldMapScene", AssetLoader.LevelLoadingEnum.NORMAL, AssetLoader.BundleID.BASE_SCENES);
		};
		
		CloseCurtains(tempDelegate);
	}
	
	public void StartRegion(string region)
	{
		// The region is stored per player before loading, so AssetsLoaded's delegate can pick it
		// up later.
		GameManager.GetInstance().SetRecentRegion(region);
		StartRecentRegion();
	}
	
	public void StartRecentRegion()
	{
		OpenFeint.HideGameFeed();
		GameManager.GetInstance().ResetCurrentMaze();
		
		PlayerPanel.GetInstance().Hide();
		ResourcePanel.GetInstance().Hide();
		HomePanel.GetInstance().Hide();
		
		PlayerData player = GameManager.GetCurrentPlayer();
		TapControl tapController = player.gameObject.GetComponent<TapControl>();
		// Tapping and movement stay off through the load; UnPause in OnLevelLoaded's region
		// delegate re-enables the character controller but not tap control.
		tapController.enabled = false;
		CharacterController cc = player.gameObject.GetComponent<CharacterController>();
		cc.enabled = false;
		
		nextState = GameState.regionMode;
		returnState = GameState.regionMode;
		
		GameStateEvent eventObject;
		eventObject = ScriptableObject.CreateInstance<GameStateEvent>();
		eventObject.Init(GameStateEventType.StateStarted);
		eventObject.SetSource(this);
		eventObject.SetObject(nextState);
		
		// StateStarted goes out before the curtains close, while the matching StateChanged waits
		// until they open again.
		NotifyListeners(eventObject, true);
		
		CurtainDelegate tempDelegate = delegate()
		{
			ShowLoadingScreen();
			AssetLoader.LoadLevel("RegionMapScene", AssetLoader.LevelLoadingEnum.NORMAL, AssetLoader.BundleID.BASE_SCENES);
		};
		
		CloseCurtains(tempDelegate);
	}
	
	void OnLevelLoaded(string levelLoaded)
	{
		if (levelLoaded == "WorldMapScene")
		{
			//-- Open the curtains and set the next state - the open curtain delegate will call SetNextGameState
			OpenCurtains();
			OpenFeint.ShowGameFeed();
			HideLoadingScreen();
		}
		else if (levelLoaded == "RegionMapScene")
		{
			HideLoadingScreen();
			CurtainDelegate tempDelegate = delegate()
			{
				PlayerPanel.GetInstance().Show();
				ResourcePanel.GetInstance().Show();
				HomePanel.GetInstance().Show();
				// previousState is forced to region so UnPause, if still paused, restores it;
				// SetNextGameState then applies the pending region state, e.g. paused goes to
				// unpaused, then regionMode, then regionMode again.
				previousState = GameState.regionMode;
				UnPause();
				SetNextGameState();
			};
			
			OpenCurtains(tempDelegate);
		}
	
		AssetLoader.GetInstance().UnloadLastLoadedBundle();
	}
	
	public void StartMaze(string mazeLevel)
	{
		_currentLoadedMaze = mazeLevel;
	    UIManager.GetInstance().RemoveAllPopups();
		// The save coroutine starts now but writes one frame later, after the curtains have been
		// told to close.
		GameManager.GetInstance().SaveGame();
		
		PlayerPanel.GetInstance().Hide();
		ResourcePanel.GetInstance().Hide();
		HomePanel.GetInstance().Hide();
		MapSystem _mapSystem = MapSystem.GetInstance();
		if(_mapSystem != null)
		{
			_mapSystem.FinishMap();
		}
		
		// returnState is not set here; StartInMaze sets it when the maze is ready.
		nextState = GameState.mazeMode;

		CurtainDelegate tempDelegate = delegate()
		{
			ShowLoadingScreen();
			mazeLauncher.LaunchMaze(mazeLevel);
		};
		
		CloseCurtains(tempDelegate);
	}
	
	public void StartInMaze()
	{
		GameManager.GetCurrentPlayer().gameObject.GetComponent<MazeController>().InitializeForMaze();
		
		MapSystem _mapSystem = MapSystem.GetInstance();
		if (_mapSystem != null)
		{
			_mapSystem.FinishMap();
		}
		
		nextState = GameState.mazeMode;
		returnState = GameState.mazeMode;

		GameStateEvent eventObject;
		eventObject = ScriptableObject.CreateInstance<GameStateEvent>();
		eventObject.Init(GameStateEventType.StateStarted);
		eventObject.SetSource(this);
		eventObject.SetObject(nextState);

		NotifyListeners(eventObject, true);
		
		mazeLauncher.InitializeMaze();

		HideLoadingScreen();
		CurtainDelegate tempDelegate = delegate()
		{
			SetNextGameState();
			PlayerPanel.GetInstance().Show();
			ResourcePanel.GetInstance().Show();
			HomePanel.GetInstance().Show();
		};

		AssetLoader.GetInstance().UnloadLastLoadedBundle();
		OpenCurtains(tempDelegate);
	}
	
	public void ResetForMaze()
	{
		mazeLauncher.ResetInMaze();
	}
	
	public void FinishMaze(MazeCompletionInfo mazeInfo)
	{
		// A false result from the launcher stops here with no transition; only true returns to the
		// recent region.
		if (!mazeLauncher.FinishMaze(mazeInfo))
		{
			return;
		}
		
		StartRecentRegion();
	}
	
	public void StartCombatTutorial(GameObject enemy)
	{
		// A null enemy does nothing. Pause(false) saves the current state as previousState without
		// showing the panel or disabling movement.
		if(enemy != null)
		{
			HidePausePanel();
			
			GetInstance().Pause(false);
			HomePanel.GetInstance().Hide();
			
			CurtainDelegate tempDel = delegate()
			{
				// Behind the curtains, region mode hides and deactivates the map, while maze mode
				// resets the maze and prepares it for combat.
				if(returnState == GameState.regionMode)
				{
					MapSystem.GetInstance().Hide();					
					MapSystem.GetInstance().gameObject.SetActiveRecursively(false);
				}
				else if(returnState == GameState.mazeMode)
				{
					ResetForMaze();
					PrepareForCombat(); 
				}

				// A clone of enemy is initialized and fought, not the object passed in.
				GameObject tutEnemy = (GameObject)Instantiate(enemy);
				CharacterData characterData = tutEnemy.GetComponent<CharacterData>();
				characterData.InitializeSubject();
	
				StartCombat(tutEnemy);
			};
			
	       	CloseCurtains(tempDel);
		}
		
	}
	
	public void SetupForCombat()
	{
		combatLauncher.LoadCombat();
	}

	public void PrepareForCombat()
	{
		mazeLauncher.PrepareForCombat();
	}
	
	public void StartCombat(GameObject enemy)
	{
		// combatMode is broadcast at once; the scene work follows frame by frame in
		// DoLaunchCombat.
		SetGameState(GameState.combatMode);
		StartCoroutine(DoLaunchCombat(enemy));
	}
	
	IEnumerator DoLaunchCombat(GameObject enemy)
	{
		ShowLoadingScreen();
		
		// Unity resumes a coroutine one frame after any yielded integer, so each yield here spaces
		// the steps by a single frame.
		yield return(2);
		
		combatLauncher.LaunchCombat(enemy);
		
		yield return(0);
		
		GameStateEvent stateEvent = ScriptableObject.CreateInstance<GameStateEvent>();
		stateEvent.Init(GameStateEventType.StateStarted);
		stateEvent.SetSource(this);
		stateEvent.SetObject(GameState.combatMode);
		NotifyListeners(stateEvent, true);
		
		yield return(0);
		
		// gameState is already combatMode, so UnPause only hides the pause panel and re-enables
		// movement; after StartCombatTutorial's Pause(false), previousState still holds the region
		// or maze state.
		UnPause();
		
		PlayerPanel.GetInstance().Show();
		ResourcePanel.GetInstance().Hide();
		HomePanel.GetInstance().Hide();
		
		HideLoadingScreen();
	}
	
	public void EndCombat()
	{
		combatLauncher.EndCombat();

		HomePanel.GetInstance().Show();		
		ResourcePanel.GetInstance().Show();		
		// Maze returns broadcast mazeMode; region returns set the fields directly, with no event,
		// and restore the map. Any other returnState only ends combat and shows the panels.
		if (returnState == GameState.mazeMode)
		{
			SetGameState(GameState.mazeMode);
			ResetForMaze();
		}
		else if (returnState == GameState.regionMode)
		{
			previousState = GameState.regionMode;
			gameState = GameState.regionMode;
			MapSystem.GetInstance().gameObject.SetActiveRecursively(true);			
			MapSystem.GetInstance().Show();
			MapSystem.GetInstance().ResetPlayer();
		}
	}
	
	public void EndCombatToMainMenu(MazeCompletionInfo mazeInfo)
	{
		combatLauncher.EndCombat();
		FinishMaze(mazeInfo);
	}
	
	public void ShowPausePanel()
	{
		_pausePanel.Show();
	}
	
	public void HidePausePanel()
	{
		_pausePanel.Hide();
	}
	
	public void Pause(bool screen = true)
	{
		if(screen) ShowPausePanel();
		
		PlayerData player = GameManager.GetCurrentPlayer();
		CharacterController cc = player.gameObject.GetComponent<CharacterController>();
		if(screen) cc.enabled = false;
		
		// previousState is captured only on the first pause, e.g. mazeMode, paused, paused keeps
		// mazeMode for UnPause.
		if (gameState != GameState.paused)
		{
			previousState = gameState;
		}
		
		SetGameState(GameState.paused);
	}
	
	public void UnPause()
	{
		HidePausePanel();
		
		PlayerData player = GameManager.GetCurrentPlayer();
		CharacterController cc = player.gameObject.GetComponent<CharacterController>();
		// Movement is re-enabled on every call; the state is restored only when actually paused,
		// after first broadcasting unpaused.
		cc.enabled = true;	

		if (gameState == GameState.paused)
		{
			SetGameState(GameState.unpaused);
			SetGameState(previousState);
		}
	}
	
	public void OpenCurtains(CurtainDelegate opener = null)
	{
		// Already open: the opener runs now and nothing is stored or unloaded. Otherwise it waits
		// for CurtainsChangedState, with SetNextGameState as the default.
		if (curtains.AreOpen())
		{
			if (opener != null)
			{
				opener();
			}

			return;
		}
		
		if (opener == null)
		{
			_openCurtainDelegate = delegate()
			{
				SetNextGameState();
			};
		}
		else
		{
			_openCurtainDelegate = opener;
		}
		
		//-- Always unload unused assets on a curtain change
		AssetLoader.GetInstance().UnloadUnused();
		
		curtains.OpenCurtains();
	}
	
	public void CloseCurtains(CurtainDelegate closer = null)
	{
		if (!curtains.AreOpen())
		{
			if (closer != null)
			{
				closer();
			}
			
			return;
		}
		
		// A null closer also clears any closer still pending from an earlier close.
		_closedCurtainDelegate = closer;
		
		curtains.CloseCurtains();
	}
	
	/// <summary>
	/// Forward play keeps the swords shown at the end; removeSwords plays the same animation
	/// backward and hides it when finished.
	/// </summary>
	public void clashSwords()
	{ 
		if (combatSwordsLoader)
		{
			combatSwordsLoader._playReversed = false;
			combatSwordsLoader._hideWhenFinished = false;
			combatSwordsLoader.Reset();
			combatSwordsLoader.Show();
		}
	}
	public void removeSwords()
	{
		if (combatSwordsLoader)
		{
			combatSwordsLoader._playReversed = true;
			combatSwordsLoader._hideWhenFinished = true;
			combatSwordsLoader.Reset();
			combatSwordsLoader.Show();
		}
	}
	
	public AnimatedUIElement getSwords()
	{
		return combatSwordsLoader;
	}
	
    private ParticleEmitter _loadingTextEmitter = null;
	public void ShowLoadingScreen()
	{
		OpenFeint.ShowLoadingAnimation();
	}

	public void HideLoadingScreen()
	{
		OpenFeint.HideLoadingAnimation();
	}
	
	private void HandlePlayHavenManagerinstanceOnPurchasePresented (int requestId, PlayHaven.Purchase purchase)
	{
		// Both the short and the prefixed product ids map to the same crystal grants; ids not
		// listed grant nothing.
		switch (purchase.productIdentifier)
        {
		case "crystals.5":
			CrystalBuyer.BuyFiveCrystals();
			break;
		case "crystals.10":
			CrystalBuyer.BuyTenCrystals();
			break;
		case "crystals.ten":
			CrystalBuyer.BuyTenCrystals();;
			break;
        case "crystals.25":
			CrystalBuyer.BuyTwentyFiveCrystals();
			break;
		case "crystals.50":
			CrystalBuyer.BuyFiftyCrystals();
			break;
		case "crystals.100":
			CrystalBuyer.BuyOneHundredCrystals();
			break;
		case "legendsofloot.crystals.5":
			CrystalBuyer.BuyFiveCrystals();
			break;
		case "legendsofloot.crystals.ten":
			CrystalBuyer.BuyTenCrystals();;
			break;
        case "legendsofloot.crystals.25":
			CrystalBuyer.BuyTwentyFiveCrystals();
			break;
		case "legendsofloot.crystals.50":
			CrystalBuyer.BuyFiftyCrystals();
			break;
		case "legendsofloot.crystals.100":
			CrystalBuyer.BuyOneHundredCrystals();
			break;
		} 
	}
}
