/*
 * Runs one fight as a singleton built from a prefab and advanced by Update through the states
 * Initialized, Started, Running, Finishing and Finished. Callers reset it, choose a CombatMechanic
 * with SetCombatType, load the player and enemies, then call StartCombat, which loads the corridor
 * scene additively; the load callback moves the fight to Started. Update passes frame work to the
 * mechanic, counts the start delay down into Running and checks for deaths. A win swaps in the
 * Item mechanic for the Finishing phase, and the end delay then leads to CombatEnded. Each step is
 * announced to listeners through pooled GameCombatEvent objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatSystem : CombatEventSubject
{
	public const int MAX_SPREES = 5;
	private PlayerCombatController _player;
	private List<CharacterCombatController> _enemies;
	private CombatState _state;
	
	public float _startCombatDelay = 0.0f;
	public float _endCombatDelay = 0.0f;
	
	public bool _useOverallRendering;
	public GameObject _hitController;

	private bool _playerWon;
	/// <summary>
	/// Shared countdown: it holds the start delay before Running and the end delay after
	/// FinishCombat.
	/// </summary>
	private float _currentDelay;

	public bool _dealtLowDmg;
	public bool _badParry;
	public bool _hitReds;
	
	private List<GameObject> _constantHitControls;

	private bool _isPaused;

	private CombatMechanic _mechanicHandler;
	
	/// <summary>
	/// Every event sent comes from this pool; ResetCombat clears it instead of creating a new one.
	/// </summary>
	private ObjectPool _combatEventPool;
	
	private static CombatSystem _instance;
	
	public CombatSystem()
	{
	}
	
	/// <summary>
	/// Lazily instantiates the prefab; later calls return the same component until that object is
	/// destroyed.
	/// </summary>
	public static CombatSystem GetInstance()
	{
		if(_instance == null)
		{
			GameObject combatSystemObj = (GameObject)Instantiate(AssetLoader.Load("Combat/CombatSystem", typeof(GameObject)));	
			_instance = combatSystemObj.GetComponent<CombatSystem>();
		}
		return _instance;
	}
	
	public static int GetMaxSprees()
	{
		return MAX_SPREES;	
	}

	// The subject exists from the start: listeners (BoastingManager) join before ResetCombat runs.
	void Awake ()
	{
		InitializeSubject();
	}

	// Use this for initialization
	void Start ()
	{	
	}
	
	public void Init()
	{
	}
	
	public void ResetCombat()
	{
		// A repeated reset clears the existing pool. The first pool is parented here, so it is
		// created and destroyed together with the system.
		if(_combatEventPool != null)
		{
			_combatEventPool.ClearAllObjects();
		}
		else
		{
			_combatEventPool = ObjectPool.CreatePool(ScriptableObject.CreateInstance<GameCombatEvent>(), false);
			_combatEventPool.transform.parent = transform;
		}
		
		// Parenting the decals singleton here means that destroying the system object also
		// destroys the decals.
		CombatDecals.GetInstance().transform.parent = transform;
		
		// With no mechanic, LoadPlayer and LoadEnemy would fail on _mechanicHandler, so
		// SetCombatType has to run between this reset and those calls.
		_mechanicHandler = null;
		
		_isPaused = false;
		_player = null;
		_enemies = new List<CharacterCombatController>();
		_state = CombatState.Initialized;
		_dealtLowDmg = false;
		_badParry = false;
		_hitReds = false;
		
		InitializeSubject();
		
		GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.CombatReset);
		combatEvent.SetSource(this);
		NotifyListeners(combatEvent, true);
	}
	
	public GameCombatEvent GetNextCombatEvent()
	{
		return (GameCombatEvent)_combatEventPool.GetNextFree();
	}
	
	/// <summary>
	/// Creates one hit controller per finger the shared input allows, passes the finger index to
	/// Setup and subscribes each controller to the input. Existing controllers are removed first,
	/// so repeated calls do not add extra subscriptions.
	/// </summary>
	public void SetupConstantRendering()
	{
		RemoveConstantHitControls();
		
		InputWrapper shareInput = InputManager.GetInstance().GetInput();
		
		_constantHitControls = new List<GameObject>();
		
		if(_hitController != null)
		{
			for(int i = 0; i < shareInput.GetNumberFingersAllowed(); i++)
			{
				GameObject hitController = (GameObject)Instantiate(_hitController);
				hitController.transform.parent = transform;
				IHotspotHitController hitControl = hitController.GetComponent<IHotspotHitController>();
				
				if(hitControl != null)
				{	
					_constantHitControls.Add(hitController);
					hitControl.Setup(null, null, i);
					hitControl.Init();
					shareInput.AddListener(hitControl);
				}
			}
		}
	}
	
	/// <summary>
	/// Unsubscribes and destroys each tracked controller, then drops the list. With no list it does
	/// nothing, which lets FinishCombat and CombatEnded both call it.
	/// </summary>
	public void RemoveConstantHitControls()
	{
		InputWrapper shareInput = InputManager.GetInstance().GetInput();
		
		if(_constantHitControls != null)
		{
			if(_constantHitControls.Count > 0)
			{
				foreach(GameObject hitController in _constantHitControls)
				{
					shareInput.RemoveListener(hitController.GetComponent<IHotspotHitController>());
					Destroy(hitController);
				}
			}
			
			_constantHitControls.Clear();
			_constantHitControls = null;
		}
	}
	
	/// <summary>
	/// Each combat type maps to a mechanic prefab under Combat/Mechanics, and the previous mechanic
	/// is destroyed first.
	/// </summary>
	public void SetCombatType(CombatType type)
	{
		//*/NOTE: we may not want to destroy the old one sometimes, which
		//may mean creating our own multiple combat types or somehow
		//reusing
		
		if(_mechanicHandler != null)
		{
			Destroy(_mechanicHandler.gameObject);
		}
		
		switch(type)
		{
			case CombatType.Individual:
			{
				GameObject individualMechanic = (GameObject)Instantiate(AssetLoader.Load("Combat/Mechanics/IndividualMechanic", typeof(GameObject)));
				_mechanicHandler = individualMechanic.GetComponent<CombatMechanic>();
			}
			break;
			
			case CombatType.MulticomponentIndividual:
			{
				GameObject bossMechanic = (GameObject)Instantiate(AssetLoader.Load("Combat/Mechanics/BossMechanic", typeof(GameObject)));
				_mechanicHandler = bossMechanic.GetComponent<CombatMechanic>();
			}
			break;
			
			case CombatType.Item:
			{
				GameObject itemMechanic = (GameObject)Instantiate(AssetLoader.Load("Combat/Mechanics/ItemMechanic", typeof(GameObject)));
				_mechanicHandler = itemMechanic.GetComponent<CombatMechanic>();
			}
			break;
			
			case CombatType.Swarm:
			{
				GameObject swarmMechanic = (GameObject)Instantiate(AssetLoader.Load("Combat/Mechanics/SwarmMechanic", typeof(GameObject)));
				_mechanicHandler = swarmMechanic.GetComponent<CombatMechanic>();
				
			}
			break;
			
			case CombatType.Tutorial:
			{
				GameObject tutorialMechanic = (GameObject)Instantiate(AssetLoader.Load("Combat/Mechanics/TutorialMechanic", typeof(GameObject)));
				_mechanicHandler = tutorialMechanic.GetComponent<CombatMechanic>();
			}
			break;
			
			
		}
		
		// The new mechanic is parented here and initialized before any combatant is loaded into
		// it.
		_mechanicHandler.transform.parent = transform;
		_mechanicHandler.InitializeForCombat();
	}
	
	public void LoadPlayer(PlayerCombatController p)
	{
		// A null controller is logged and ignored, so no event is sent and the mechanic gets no
		// player; StartCombat then logs an error.
		if(p == null)
		{
			Debug.LogError("Player combat controller is null");
			return;
		}
		
		_player = p;
		_player.InitializeForCombat();
		
		GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.PlayerAdded);
		combatEvent.SetSource(this);
		combatEvent.SetObject(p);
		NotifyListeners(combatEvent, true);
		
		_mechanicHandler.LoadPlayer(_player);
	}
	
	public void LoadEnemy(CharacterCombatController e)
	{
		if(e == null)
		{
			Debug.LogError("Enemy combat controller is null");
			return;
		}
		
		// Enemies that have an animator begin in their idle animation.
		if(e.GetAnimator() != null)
		{
			e.GetAnimator().Play("idle");
		}
		
		// Enemies collect in load order; only ResetCombat replaces the list.
		_enemies.Add(e);
		e.InitializeForCombat();
		
		GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.EnemyAdded);
		combatEvent.SetSource(this);
		combatEvent.SetObject(e);
		NotifyListeners(combatEvent, true);
		
		_mechanicHandler.LoadEnemy(e);
		
	}
	
	public CharacterCombatController GetEnemy()
	{
		return _enemies[0]; // WARNING: This could possibly break the multiple enemies
	}
	
	public List<CharacterCombatController> GetEnemies()
	{
		return _enemies;
	}
	
	private void LoadCorridor(string corridorName)
	{
		/* Load the corridor for combat */
		AssetLoader.GetInstance().LevelLoadedCallback += CorridorLoaded;
		// The load is additive and asynchronous; CorridorLoaded runs when the loader raises
		// LevelLoadedCallback.
		AssetLoader.LoadLevel(corridorName, AssetLoader.LevelLoadingEnum.ADDITIVEASYNC, AssetLoader.BundleID.COMBATSCENES);
	}
	
	private void CorridorLoaded(string corridorName)
	{
		// Unsubscribing first keeps later level loads from calling this handler again.
		AssetLoader.GetInstance().LevelLoadedCallback -= CorridorLoaded;
		
		// The corridor is found by type and reparented here, so it is destroyed with the system.
		// The fight still moves to Started when no corridor is found.
		CombatCorridor combatCorridor = (CombatCorridor)FindObjectOfType(typeof(CombatCorridor));
		if(combatCorridor == null)
		{
			Debug.LogWarning("CombatSystem: loaded corridor scene didn't have a corridor object.");
		}
		else
		{
			combatCorridor.gameObject.transform.parent = transform;
			_mechanicHandler.LoadCorridor(combatCorridor);
		}
		GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.CombatStarted);
		combatEvent.SetSource(this);
		NotifyListeners(combatEvent, true);
		
		_state = CombatState.Started;
		
		audio.PlayOneShot(SoundEffectPlayer.GetRandomStartCombat());
		
		AssetLoader.GetInstance().UnloadBundleAssets(AssetLoader.BundleID.COMBATSCENES);
		
		
		GameStateManager.GetInstance().OpenCurtains(null);
	}
	
	/// <summary>
	/// Only requests the corridor; the move to Started comes later from CorridorLoaded. The rest
	/// runs at once: the start delay is set, and a missing player or enemy logs an error and skips
	/// constant rendering, although the load request has already been sent.
	/// </summary>
	public void StartCombat(string corridorName)
	{
		if(corridorName != null && corridorName != string.Empty)
		{
			LoadCorridor(corridorName);
		}
		else
		{
			Debug.LogError("CombatSystem: corridor is null.");
		}
		
				_currentDelay = _startCombatDelay;
				if(_player == null || _enemies.Count <= 0)
				{
					Debug.LogError("Can't launch combat without a player or enemies");
					return;
				}

				if(_useOverallRendering)
				{
					SetupConstantRendering();
				}
	}
	
	public void PauseCombat()
	{
		_isPaused = true;
	}
	
	public void ResumeCombat()
	{
		_isPaused = false;
	}
	
	public bool IsPaused()
	{
		return _isPaused;
	}
	
	public void FinishCombat()
	{
		_state = CombatState.Finished;
		
		if(_mechanicHandler != null)
		{
			_mechanicHandler.FinishCombat();
		}
		RemoveConstantHitControls();
		
		// The end delay is counted down in the Finished branch of Update.
		_currentDelay = _endCombatDelay;
	}
	
	/// <summary>
	/// Sends CombatEnded with the boxed win flag unless fireEvent is false. It then requests at
	/// most one content item, checked in the order low damage, red hits, poor parry. After that the
	/// decals are cleared, the mechanic is destroyed, and a removal event is sent for each
	/// combatant before it is deinitialized.
	/// </summary>
	public void CombatEnded(bool fireEvent = true)
	{
		if(fireEvent)
		{
			GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
			combatEvent.Init(CombatEventType.CombatEnded);
			combatEvent.SetSource(this);
			combatEvent.SetObject(_playerWon);
			NotifyListeners(combatEvent, true);
		}
		
		if(_dealtLowDmg)
		{
			PlayHavenManager.instance.ContentRequest("deallowdamage");
		}else if(_hitReds)
		{
			PlayHavenManager.instance.ContentRequest("hitredspots");
		}else if(_badParry)
		{
			PlayHavenManager.instance.ContentRequest("poorparry");
		}
		
		CombatDecals.GetInstance().ClearAllDecals();
		Destroy(_mechanicHandler.gameObject);
		
		DeinitializeCombatants();
		
		RemoveConstantHitControls();
	}
	
	private void DeinitializeCombatants()
	{
		if(_player != null)
		{
			GameCombatEvent combatEventPlayer = GetInstance().GetNextCombatEvent();
			combatEventPlayer.Init(CombatEventType.PlayerRemoved);
			combatEventPlayer.SetSource(this);
			combatEventPlayer.SetObject(_player);
			NotifyListeners(combatEventPlayer, true);
			
			_player.DeinitializeForCombat();
		}
		
		if(_enemies != null && _enemies.Count > 0)
		{
			foreach(var enemy in _enemies)
			{
				GameCombatEvent combatEventEnemy = GetInstance().GetNextCombatEvent();
				combatEventEnemy.Init(CombatEventType.EnemyRemoved);
				combatEventEnemy.SetSource(this);
				combatEventEnemy.SetObject(enemy);
				NotifyListeners(combatEventEnemy, true);
				
				enemy.DeinitializeForCombat();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Nothing runs until a player and at least one enemy are loaded. Pausing stops combatant
		// updates and both delay countdowns.
		if(_player == null || _enemies == null || _enemies.Count <= 0)
			return;
		
		if(_isPaused)
			return;
		
		// Combatants update on every unpaused frame in any state, including before Started.
		_player.CombatUpdate();
		
		foreach(var enemy in _enemies)
		{			
			enemy.CombatUpdate();
		}
		
		// Finishing: the item mechanic keeps updating until it reports it is no longer engaged,
		// and then FinishCombat starts the end delay.
		if(_state == CombatState.Finishing)
		{
			_mechanicHandler.UpdateCombat();
			
			if(_mechanicHandler.IsCombatEngaged())
				return;

			FinishCombat();
		}
		else if(_state == CombatState.Finished)
		{
			// CombatEnded is called only when the countdown crosses zero, so with _endCombatDelay
			// at 0 this branch never calls it. Example: a delay of 1.0 with 0.4 s frames reaches
			// -0.2 on the third frame and ends the combat there.
			if(_currentDelay > 0)
			{
				_currentDelay -= Time.deltaTime;
				if(_currentDelay <= 0)
				{	
					CombatEnded();
				}
			}
		}
		else if(_state == CombatState.Started)
		{
			_mechanicHandler.NonCombatUpdate();
						
			// The start countdown ticks only after the mechanic reports it can start. As with the
			// end delay, a start delay of 0 never reaches StartCombat.
			if(_mechanicHandler.CanStart() && _currentDelay > 0)
			{
				_currentDelay -= Time.deltaTime;
				if(_currentDelay <= 0)
				{
					_mechanicHandler.StartCombat();
					_currentDelay = 0;
					CombatDecals.CreateFightIcon();
					_state = CombatState.Running;
				}
			}
		}
		else if(_state == CombatState.Running)
		{
			_mechanicHandler.NonCombatUpdate();
						
			_mechanicHandler.UpdateCombat();
			
			CheckForDeath();
		}
	}
	
	/// <summary>
	/// Player death is checked first, so a frame in which both sides reach zero health counts as a
	/// loss.
	/// </summary>
	private void CheckForDeath()
	{
		//*/NOTE: Add more elegant ways of checking. Will become more important when
		//having more than one target at a time? Not sure if splitting up by kind
		//of combat is a good idea at this point.
		
		if(_player.GetCharacterData().GetHealth() <= 0)
		{
			//We wanted to die before we launched intentionally. Maybe we want to die at some point
			//with other mechanics (game over?, different game state)
			if(!_player.IsDead())
				_player.Die();
			
			foreach(var enemy in _enemies)
			{
				if(!enemy.IsDead())
					enemy.Win();
			}
			
			// NonPerfectVictory is also sent when the player loses.
			GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
			combatEvent.Init(CombatEventType.NonPerfectVictory);
			combatEvent.SetSource(this);
			NotifyListeners(combatEvent, true);
			
			_playerWon = false;
			_player.Lose();
			
			StatsTracker.GetInstance().combatLost();
			
			// A loss goes straight to Finished, skipping the Finishing phase and the item
			// mechanic.
			FinishCombat();
		}
		else
		{
			bool enemyLeft = false;
			// Each enemy that CanDie is killed this frame, and any enemy that cannot die keeps the
			// fight going.
			foreach(var enemy in _enemies)
			{
				if(enemy.CanDie())
				{
					enemy.Die();
				}
				else
				{	
					enemyLeft = true;
				}
			}
			if(!enemyLeft)
			{
				SetupEndCombat();
			}
		}
	}
	
	/// <summary>
	/// Loads the current player and enemies into a newly created mechanic, which starts with no
	/// combatants.
	/// </summary>
	private void LoadCombatantsIntoMechanic()
	{
		if(_mechanicHandler == null)
			return;
		
		_mechanicHandler.LoadPlayer(_player);
		
		foreach(var enemy in _enemies)
			_mechanicHandler.LoadEnemy(enemy);
	}
	
	
	/// <summary>
	/// A win swaps the fight mechanic for the Item mechanic. The old mechanic is finished,
	/// SetCombatType destroys it and builds the new one, and the combatants are loaded into the new
	/// one. The player is unstunned, and the Finishing state lets Update run the item phase.
	/// </summary>
	private void SetupEndCombat()
	{
		_playerWon = true;
		_player.Win();
		
		_mechanicHandler.FinishCombat();
		SetCombatType(CombatType.Item);
		LoadCombatantsIntoMechanic();
		_player.Unstun();
		_state                                   = CombatState.Finishing;
		
		// A win in which the player took damage is announced as NonPerfectVictory before
		// CombatFinishing.
		if(_player._tookDamage)
		{
			GameCombatEvent combatEventLose = GetInstance().GetNextCombatEvent();
			combatEventLose.Init(CombatEventType.NonPerfectVictory);
			combatEventLose.SetSource(this);
			NotifyListeners(combatEventLose, true);
		}
			
		//We should have gotten the payload by now!
		GameCombatEvent combatEvent = GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.CombatFinishing);
		combatEvent.SetSource(this);
		combatEvent.SetObject(_playerWon);
		NotifyListeners(combatEvent, true);
	}
}
