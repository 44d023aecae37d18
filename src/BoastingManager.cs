/*
 * Keeps the current level's boastings, each flagged active or inactive, and updates their
 * conditions from game events. Init, reached through CreateInstance, subscribes to the player and
 * to game state changes. Entering maze mode attaches the manager to the event subjects in every
 * MazeRoom, and entering combat mode attaches it to the combat system. Most handled events either
 * set matching active conditions to 0 or add 1 to them, and a changed value raises a
 * BoastingChanged event for listeners. FinalizeBoastings detaches from the rooms and settles the
 * active conditions.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoastingManager: BoastingEventSubject, ICharacterHandler, ICombatHandler, IMazeCharacterHandler, IMazeEventHandler, IGameStateHandler
{
	/// <summary>
	/// Stays null until CreateInstance runs, so GetInstance returns null before then.
	/// </summary>
	static BoastingManager _instance = null;

	List<Boasting> _levelBoastings;
	/// <summary>
	/// Kept in step with _levelBoastings: every listed Boasting has an entry here, and a lookup for
	/// one never added throws KeyNotFoundException.
	/// </summary>
	Dictionary<Boasting, bool> _isActive;

	public BoastingManager() {}

	public static void CreateInstance() {
		if (_instance == null) {
			// The manager comes from a prefab loaded through AssetLoader, so the prefab must carry
			// a BoastingManager component or the Init call below fails on null.
			GameObject go = (GameObject)GameObject.Instantiate(AssetLoader.Load("Managers/BoastingManager", typeof(GameObject)));
			_instance = go.GetComponent<BoastingManager>();
			_instance.Init();
		}
	}
	
	public static BoastingManager GetInstance() {
		return _instance;
	}

	public static bool Exists() {
		return _instance != null;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Init() {
		InitializeSubject();
		
		_levelBoastings = new List<Boasting>();
		_isActive = new Dictionary<Boasting, bool>();
		
		// Subscribing to the player's CharacterData is how the player's HealthChanged and Died
		// events reach HandleCharacterEvent.
		GameManager.GetCurrentPlayer().AddListenerPersistent(this);
		GameStateManager.GetInstance().AddListenerPersistent(this);

		DontDestroyOnLoad(this.gameObject);
	}
	
	/// <summary>
	/// Room subjects are detached first, so they stop feeding values before the conditions are
	/// settled; inactive boastings are left with the NotEnabled status set in AddBoasting.
	/// </summary>
	public void FinalizeBoastings() {
		RemoveMazeSubjects();

		foreach (Boasting tmpBsting in _levelBoastings) {
			if (_isActive[tmpBsting] == true) {
				tmpBsting._condition.FinalizeStatus();
			}
		}
	}
	
	/// <summary>
	/// _isActive is cleared here too, so the same Boasting can be added again for a later level.
	/// </summary>
	public void ResetBoastings() {
		_levelBoastings.Clear();
		_isActive.Clear();
	}
	
	/// <summary>
	/// Adding a boasting that is already present throws from Dictionary.Add; an inactive one is
	/// marked NotEnabled at once.
	/// </summary>
	public void AddBoasting(Boasting boasting, bool isActive) {
		BoastingSetup.SetupBoasting(boasting);
		_levelBoastings.Add(boasting);
		_isActive.Add(boasting, isActive);
		
		if (isActive == false) boasting._condition.Reset(BoastingStatus.NotEnabled);
	}

	public List<Boasting> GetBoastings() {
		return _levelBoastings;
	}

	public bool IsBoastingActive(Boasting boasting) {
		return _isActive[boasting];
	}
	
	/// <summary>
	/// Notifies only when the clamped value actually moved: once TakeNoDamage is at 0, another hit
	/// calls SetValue(0), gets false and sends nothing.
	/// </summary>
	public void SetBoastingValue(BoastingType type, float newValue, bool notifyOfEvent = true) {
		List<Boasting> boastings = GetBoastingsInProgress(type);
		
		if (boastings != null && boastings.Count > 0) {
			foreach (Boasting tmpBsting in boastings) {
				bool valueChanged = tmpBsting._condition.SetValue(newValue);
				if (valueChanged == true  && notifyOfEvent == true) {
					NotifyBoastingChange(tmpBsting);
				}
			}
		}
	}
	
	public void AlterBoastingValue(BoastingType type, float deltaValue, bool notifyOfEvent = true) {
		List<Boasting> boastings = GetBoastingsInProgress(type);
		
		if (boastings != null && boastings.Count > 0) {
			foreach (Boasting tmpBsting in boastings) {
				bool valueChanged = tmpBsting._condition.IncrementValue(deltaValue);
				if (valueChanged == true  && notifyOfEvent == true) {
					NotifyBoastingChange(tmpBsting);
				}
			}
		}
	}
	
	void NotifyBoastingChange(Boasting boasting) {
		// A fresh event is built for each change, with this manager as its source and the boasting
		// as its object.
		BoastingEvent e = ScriptableObject.CreateInstance<BoastingEvent>();
		e.Init(BoastingEventType.BoastingChanged);
		e.SetSource(this);
		e.SetObject(boasting);
		
		NotifyListeners(e, true);
	}
	
	/// <summary>
	/// Filters only by type and active flag, not by status. Returns null when the level has no
	/// boastings at all and an empty list when none match, so callers must check for both.
	/// </summary>
	public List<Boasting> GetBoastingsInProgress(BoastingType type) {
		if (_levelBoastings.Count <= 0) return null;
		
		List<Boasting> returnBoastings = new List<Boasting>();
		foreach (Boasting tmpBoasting in _levelBoastings) {
			if (tmpBoasting._boastingType == type && _isActive[tmpBoasting] == true) {
				returnBoastings.Add(tmpBoasting);
			}
		}
		
		return returnBoastings;
	}

	public bool HandleCombatEvent(GameCombatEvent e) {
		switch(e.GetEventType()) {
		case CombatEventType.EnemyAdded:
			// Listening to each new enemy's CharacterData lets its Died event reach
			// HandleCharacterEvent and count toward EnemiesKilled.
			BaseCharacterController enemy = (BaseCharacterController)e.GetObject();
			CharacterData data = enemy.GetCharacterData();
			data.AddListener(this);
			break;
			
			//For Boastings
		case CombatEventType.TookDamage:
			break;
		case CombatEventType.NonPerfectVictory:
			SetBoastingValue(BoastingType.PerfectVictories, 0, true);
			break;
		}
		
		return true;
	}
	
	public bool HandleCharacterEvent(CharacterEvent e) {
		CharacterData charData = (CharacterData)e.GetSource();
		// The source must be a CharacterData; comparing it with the current player separates
		// player events from those of other characters.
		bool isPlayer = charData == GameManager.GetCurrentPlayer();
		
		switch(e.GetEventType()) {
		case CharacterEventType.HealthChanged:
			if (isPlayer) {
				// The target holds the health change as a boxed float. A negative change zeroes
				// TakeNoDamage, and any other change, including zero, zeroes HealthPotionLess.
				if ((float)e.GetTarget() < 0) {
					SetBoastingValue(BoastingType.TakeNoDamage, 0, true);
				}
				else {
					SetBoastingValue(BoastingType.HealthPotionLess, 0, true);
				}
			}
			break;
		case CharacterEventType.ItemQtyChanged:
			break;
		// A player death zeroes DontDie; any other character's death adds one to EnemiesKilled.
		case CharacterEventType.Died:
			if (isPlayer) {
				SetBoastingValue(BoastingType.DontDie, 0, true);
			}
			else {
				AlterBoastingValue(BoastingType.EnemiesKilled, 1, true);
			}
			break;
		}
		
		return true;
	}

	public bool HandleMazeCharacterEvent(MazeCharacterEvent e) {
		return true;
	}
	
	public bool HandleMazeEvent(MazeEvent e) {
		switch(e.GetEventType()) {
		case MazeEventType.EnemyEngaged:
			SetBoastingValue(BoastingType.DontEngageEnemy, 0, true);
			break;
		case MazeEventType.FightingEnemy:
			SetBoastingValue(BoastingType.FleeAll, 0, true);
			break;
		case MazeEventType.FleeEnemy:
			break;
		case MazeEventType.SecretAreaFound:
			AlterBoastingValue(BoastingType.FindSecretAreas, 1, true);
			break;
		case MazeEventType.HitByHazard:
			AlterBoastingValue(BoastingType.GetHitByHazard, 1, true);
			// One hazard hit both counts toward GetHitByHazard and breaks DontGetHitByHazard.
			SetBoastingValue(BoastingType.DontGetHitByHazard, 0, true);
			break;
		case MazeEventType.TrapActivated:
			break;
		case MazeEventType.TrapDeactivated:
			AlterBoastingValue(BoastingType.DeactivateHazards, 1, true);
			break;
		case MazeEventType.DoorOpened:
			AlterBoastingValue(BoastingType.OpenDoors, 1, true);
			break;
		case MazeEventType.CollectCollectible:
			AlterBoastingValue(BoastingType.FindAllCollectibles, 1, true);
			break;
		case MazeEventType.TimeChanged:
			// The object is the maze time as a boxed float; these conditions are set directly,
			// bypassing SetBoastingValue's changed-value check.
			float newTime = (float)e.GetObject();
			List<Boasting> timeBoastings = GetBoastingsInProgress(BoastingType.FinishMazeInTime);
			if (timeBoastings != null) {
				foreach (Boasting boasting in timeBoastings) {
					// The status is read before SetValue, so the update that makes the condition
					// fail still notifies, while later updates after the failure stay silent.
					BoastingStatus currentStatus = boasting.GetStatus();
					boasting._condition.SetValue(newTime);
					
					float tmpSeconds = boasting._condition._desiredValue - newTime;
					if (currentStatus != BoastingStatus.Failed) {
						// With desired 60, a time of 50 leaves 10 and notifies, and 61 leaves -1
						// and notifies once; the comparison is exact, so 49.9 or 50.1 send
						// nothing.
						if (tmpSeconds == 10.0f || tmpSeconds <= 0.0f) {
							NotifyBoastingChange(boasting);
						}
					}
				}
			}
			break;
		case MazeEventType.TeleporterUsed:
			AlterBoastingValue(BoastingType.AntiTeleporter, 1, true);
			break;
		case MazeEventType.BarrelBroken:
			SetBoastingValue(BoastingType.NonBarrelBreaker, 0, true);
			break;
		case MazeEventType.FellInPrecipice:
			SetBoastingValue(BoastingType.AvoidPrecipices, 0, true);
			break;
		case MazeEventType.HitByFireHazard:
			SetBoastingValue(BoastingType.DontGetHitByFire, 0, true);
			break;
		case MazeEventType.TookDamageByFireworks:
			SetBoastingValue(BoastingType.DontTakeDamageFromFireworks, 0, true);
			break;
		}
		
		return true;
	}

	public bool HandleGameStateChange(GameStateEvent e) {
		switch(e.GetEventType()) {
		case GameStateEventType.StateChanged:
			// The state arrives as a boxed int and is cast through int to the enum.
			GameStateManager.GameState newState = (GameStateManager.GameState)(int)e.GetObject();

			if (newState == GameStateManager.GameState.mazeMode) {
				AddMazeSubjects();
				MazeDebugPrints();
			}
			else if (newState == GameStateManager.GameState.combatMode) {
				CombatSystem.GetInstance().AddListenerPersistent(this);
			}
			
			return true;
		}
		
		// Any other game state event type is reported as unhandled.
		return false;
	}
	
	void MazeDebugPrints() {
		MazeRoom[] rooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];
		if (rooms != null) {
			int enemies = 0;
			int secrets = 0;
			int doors = 0;
			int collectibles = 0;
			int switches = 0;
			
			foreach (MazeRoom room in rooms) {
				enemies += room.GetEnemies().Length;
				enemies += room.GetSwarms().Length;
				secrets += room.GetSecretAreas().Length;
				doors += room.GetLockedDoors().Length;
				collectibles += room.GetCollectibles().Length;
				switches += room.GetSwitches().Length;
			}
		}
	}

	void AddMazeSubjects() {
		MazeRoom[] rooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];
		if (rooms != null) {
			foreach (MazeRoom room in rooms) {
				// Every maze and character subject under each room is initialized and then given
				// this manager as a listener, which is how HandleMazeEvent and the room
				// characters' events are fed.
				MazeEventSubject[] mazeSubjects = room.GetComponentsInChildren<MazeEventSubject>();
				if (mazeSubjects != null) {
					foreach (MazeEventSubject subject in mazeSubjects) {
						subject.InitializeSubject();
						subject.AddListener(this);
					}
				}
				
				CharacterEventSubject[] characterSubjects = room.GetComponentsInChildren<CharacterEventSubject>();
				if (characterSubjects != null) {
					foreach (CharacterEventSubject subject in characterSubjects) {
						subject.InitializeSubject();
						subject.AddListener(this);
					}
				}
			}
		}
	}
	
	void RemoveMazeSubjects() {
		MazeRoom[] rooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];
		if (rooms != null) {
			foreach (MazeRoom room in rooms) {
				MazeEventSubject[] mazeSubjects = room.GetComponentsInChildren<MazeEventSubject>();
				if (mazeSubjects != null) {
					foreach (MazeEventSubject subject in mazeSubjects) {
						subject.RemoveListenerImmediate(this);
					}
				}
				
				CharacterEventSubject[] characterSubjects = room.GetComponentsInChildren<CharacterEventSubject>();
				if (characterSubjects != null) {
					foreach (CharacterEventSubject subject in characterSubjects) {
						subject.RemoveListenerImmediate(this);
					}
				}
			}
		}
	}
}
