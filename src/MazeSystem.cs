/*
 * Runs one maze session as a scene singleton: at start it splits the current maze's gold budget
 * among coins, monsters, the maze-finish reward and boastings, then each frame counts maze time
 * and raises pooled TimeChanged events to listeners such as the boasting manager. As a character
 * handler registered with the player, it tallies XP and gold and starts the lose sequence when
 * health reaches zero in maze mode. LoseMaze sets a flag that Update acts on two seconds later,
 * and WinMaze marks the maze finished so later character events are no longer handled. It also
 * spawns eye effects in fogged spots around the player at random intervals.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazeSystem : MazeEventSubject, ICharacterHandler
{
	/// <summary>
	/// Seconds of Time.time between the periodic TimeChanged events sent from Update.
	/// </summary>
	public int _TimeEventFrequency;

	private	static	MazeSystem		_instance			= null;

	public	float 				progress 			= 0.1f;
	public	int					goldCollected		= 0;
	public	int					xpGained			= 0;
	public	int					monstersKilled		= 0; // may not be the best place for this
	public	float				mazeTime			= 0.0f;
	/// <summary>
	/// Time.time of the last periodic TimeChanged event; Initilize resets it.
	/// </summary>
	private	float				lastTimeEvent		= 0.0f;
	public	int					finishMazeReward	= 0;
	public	bool				finishedMaze		= false;
	public	int					mazeLevel			= 1;
	/// <summary>
	/// Set by LoseMaze; while true, Update waits until two seconds past loseTime and then runs the
	/// death sequence once.
	/// </summary>
	private	bool				lostMaze			= false;
	private	float				loseTime			= 0.0f;
	/// <summary>
	/// Latches true the first time the player moves, so the maze timer does not run before that.
	/// </summary>
	private	bool				didMove				= false;

	/// <summary>
	/// Time.time at which checkForEyes next tries to spawn eyes; stays unchanged until a spawn
	/// succeeds.
	/// </summary>
	private	float				nextEyesPopupTime;
	private	bool				addedListner	= false;

	public	List<UnlockableItem> _foundItems;

	private	UITextElement		defeated;



	private ObjectPool	_mazeEventPool;


	private void Start()
	{
		// MazeEvents come from this pool rather than new instances; parenting keeps the pool under
		// this object.
		_mazeEventPool = ObjectPool.CreatePool (ScriptableObject.CreateInstance<MazeEvent> (), false);		
		_mazeEventPool.transform.parent = transform;

		// The subject must be initialized before the first listener is added.
		InitializeSubject();

		AddListener(BoastingManager.GetInstance());

		_foundItems = new List<UnlockableItem>();

		if(GameManager.GetCurrentMaze() != null)
		{
			mazeLevel = GameManager.GetCurrentMaze().GetMazeLevel();
		}

		// Runs in Start because it searches the scene's rooms for coins and enemies to price.
		distributeGold();

		// Integer Random.Range excludes the upper bound, so the first eyes come 10 to 29 seconds
		// in.
		nextEyesPopupTime = Time.time + Random.Range(10, 30);
	}

	public MazeEvent GetNextMazeEvent() 
	{
		// Callers must Init the event and set its source and object before notifying listeners.
		MazeEvent m = (MazeEvent)_mazeEventPool.GetNextFree ();

		return m;
	}

	private void Update()
	{
		if(!didMove && GameManager.GetCurrentPlayer().GetComponent<CharacterMovement>().moving)
		{
			didMove = true;
		}

		if(lostMaze && Time.time > loseTime + 2)
		{
			GameStateManager.GetInstance().CloseCurtains(null);
			GameStateManager.GetInstance().SetGameState(GameStateManager.GameState.mazeMode);
			DeathScreen.CreateDeathScreen(1000, 1, 1);
			PlayHavenManager.instance.ContentRequest("mazedeath");
			StatsTracker.GetInstance().characterDied();
			lostMaze = false;
			Destroy(defeated.gameObject);
		}

		if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode 
		  && didMove)
		{
			// On the first counted frame mazeTime is still zero, so listeners get an initial
			// TimeChanged event carrying 0.
			if(mazeTime == 0.0f)
			{
				MazeEvent e = GetInstance().GetNextMazeEvent();
				e.Init(MazeEventType.TimeChanged);
				e.SetSource(this);
				e.SetObject(mazeTime);
				NotifyListeners(e, true);
			}
			mazeTime += Time.deltaTime;
			// The interval is measured on Time.time while mazeTime sums only the counted frames'
			// deltas, so the two clocks can differ.
			if(Time.time - lastTimeEvent > _TimeEventFrequency)
			{
				MazeEvent e = GetInstance().GetNextMazeEvent();
				e.Init(MazeEventType.TimeChanged);
				e.SetSource(this);
				e.SetObject(mazeTime);
				NotifyListeners(e, true);
				lastTimeEvent = Time.time;
			}

			checkForEyes();
		}
	}

	public void Init()
	{

	}

	/// <summary>
	/// Registers this system with the player so HandleCharacterEvent receives health, XP and item
	/// events.
	/// </summary>
	public void Initilize()
	{
		lastTimeEvent = Time.time;
		GameManager.GetCurrentPlayer().AddListenerPersistent(this);
	}
	
	public void OnDestroy()
	{
		if(GameManager.GetCurrentPlayer() != null)
		{
			GameManager.GetCurrentPlayer().RemoveListenerPersistent(this);
		}
	}

	public static MazeSystem GetInstance()
	{	
		if(_instance == null)
		{
			// A MazeSystem already in the scene is reused; Initilize is called here only on the
			// prefab path below.
			_instance = (MazeSystem)FindObjectOfType(typeof(MazeSystem));
			
			// If not instance exists in the scene, build one
			if(_instance == null)
			{
				GameObject manager = (GameObject) Instantiate(AssetLoader.Load("Managers/MazeSystem", typeof(GameObject)));
	
				_instance = manager.GetComponent<MazeSystem>();
				_instance.Initilize();
			}
		}
		return _instance;
	}


	public void LoseMaze()
	{
		defeated = UITextElement.CreateText("Defeated", "GRF", 128, -1);
		defeated.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.5f);
		defeated.SetColor(new Color(0.5f, 0.1f, 0.1f));
		defeated.Show();

		FadeIconEffect effect = (FadeIconEffect)defeated.gameObject.AddComponent(typeof(FadeIconEffect));
		effect.fadeIn = true;
		effect._destroyWhenFinished = false;
		effect._fadeTime = 1;

		// Leaving maze mode stops the timer and eye checks in Update and stops further
		// HealthChanged events from calling LoseMaze again.
		GameStateManager.GetInstance().SetGameState(GameStateManager.GameState.none);	    
		
		GameManager.GetCurrentPlayer().transform.FindChild("model").animation.Play("die");
		// Update reads these two fields to run the death screen after a two-second delay.
		GetInstance().lostMaze = true;
		GetInstance().loseTime = Time.time;
	}

	public void WinMaze()
	{
		BoastingManager.GetInstance().FinalizeBoastings();

		foreach(Boasting b in BoastingManager.GetInstance().GetBoastings())
		{
			switch(b.GetStatus())
			{
			case BoastingStatus.Failed:
				break;
			case BoastingStatus.InProgress:
				Debug.LogError("In progress: " + b._name);
				break;
			case BoastingStatus.Success:
				break;
			}
		}

		// From here on HandleCharacterEvent returns false for every event.
		finishedMaze = true;
		GameStateManager.GetInstance().Pause(true);
		NewMazeSummaryPanel.CreateSummary();
	}

	public bool HandleCharacterEvent(CharacterEvent e)
	{
		if(!finishedMaze)
		{
			switch(e.GetEventType())
			{
			case CharacterEventType.HealthChanged:
				{
					float newHealth = (float)e.GetObject ();
					CharacterData cd = (CharacterData)e.GetSource ();
					if (newHealth <= 0 && GameStateManager.GetInstance ().GetGameState () == GameStateManager.GameState.mazeMode) {
						LoseMaze();						
					}

				}
				return true;
				
			case CharacterEventType.XPChanged:
				int xpGain = (int)e.GetTarget ();
				xpGained += xpGain;
				
				return true;
			case CharacterEventType.ItemQtyChanged:
				// The object holds the item type as an int and the target holds the quantity
				// change; only positive gold changes are added, so spending never lowers
				// goldCollected.
				ItemType item = (ItemType)(int)e.GetObject();

				if(item == ItemType.Gold)
				{
					if(((int)e.GetTarget()) > 0)
					{
						goldCollected += (int)e.GetTarget();
					}
				}

				return true;
			}
		}


		return false;
	}


	private void distributeGold()
	{
		if(GameManager.GetCurrentMaze() == null)
		{
			return;
		}

		int mazeGoldBudget = GameManager.GetCurrentMaze().GetMazeGoldBudget();
		// With a budget of 1200: 400 to coins, 300 to monsters, 200 to the finish reward and 300
		// to boastings; the four fractions add up to the whole budget.
		int numCoinsInMaze  = mazeGoldBudget / 3; // 1/3 of budget coins
		int numMonstersInMaze = mazeGoldBudget / 4; // 1/4 of budget monsters
		finishMazeReward = mazeGoldBudget / 6; // 1/6 of budget mazefinish
		int bosting = mazeGoldBudget / 4; // rest of budget boastings

		distributeGoldToGold(numCoinsInMaze);
		distributeGoldToEnemies(numMonstersInMaze);
		distributeGoldToBoastings(bosting);
	}

	private void distributeGoldToBoastings(int budget)
	{
		List<Boasting> boastings = BoastingManager.GetInstance().GetBoastings();
		// Each of up to three boastings gets a reward around a third of the budget: with 300,
		// boastingBudget is 100 and the rewards are 75, 100 and 125. Boastings beyond the third
		// keep their reward.
		int boastingBudget = budget / 3;

		if(boastings.Count > 0)
		{
			boastings [0]._goldReward = boastingBudget - Mathf.FloorToInt (boastingBudget * 0.25f);
		}
		if(boastings.Count > 1)
		{
			boastings[1]._goldReward = boastingBudget;
		}
		if(boastings.Count > 2)
		{
			boastings[2]._goldReward = boastingBudget + Mathf.CeilToInt (boastingBudget * 0.25f);
		}
	
	}

	private void distributeGoldToEnemies(int budget)
	{
		List<CharacterData> enemies = new List<CharacterData>();
		MazeRoom[] rooms = FindSceneObjectsOfType(typeof(MazeRoom) ) as MazeRoom[];

		if(rooms != null)
		{
			foreach(MazeRoom room in rooms )
			{
				CharacterCombatController[] monsters = room.GetEnemies ();
			
				foreach(CharacterCombatController ccc in monsters)
				{

					enemies.Add (ccc.GetCharacterData());

				}
			}
		}

		if(enemies.Count > 0)
		{
			// Integer division drops the remainder: 300 among 7 enemies gives 42 each. With no
			// enemies nothing is assigned.
			int pieceSize = budget / enemies.Count;
			foreach(CharacterData cd in enemies)
			{
				cd._goldReward = pieceSize;
			}
		}

	
	}

	private void distributeGoldToGold(int budget)
	{
		// gold should vary in quantity and type
		// 90%, 95%, 100%, 105%, 110%
		List<CollectibleItem> golds = new List<CollectibleItem>();
		MazeRoom[] rooms = FindSceneObjectsOfType(typeof(MazeRoom) ) as MazeRoom[];

		if(rooms != null)
		{
			foreach(MazeRoom room in rooms )
			{
				Collectible[] collects = room.GetCollectibles ();
			
				foreach(Collectible c in collects)
				{
					CollectibleItem ci = c.GetComponent<CollectibleItem>();
					if(ci._collectibleType == ItemType.Gold)
					{
						golds.Add (ci);
					}
				}
			}
		}

		if(golds.Count > 0)
		{
			// Quantities cycle through five tiers of about 90, 95, 100, 105 and 110 percent: with
			// pieceSize 50 they are 45, 48, 50, 53, 55 and then repeat.
			int pieceSize = budget / golds.Count;
			int count = 0;
			for(int i = 0; i < golds.Count; i++)
			{
				switch(count)
				{
				case 0:
					golds[i]._quantity = pieceSize - Mathf.FloorToInt(pieceSize * 0.1f);
					break;
				case 1:
					golds[i]._quantity = pieceSize - Mathf.FloorToInt(pieceSize * 0.05f);
					break;
				case 2:
					golds[i]._quantity = pieceSize ;
					break;
				case 3:
					golds[i]._quantity = pieceSize + Mathf.CeilToInt(pieceSize * 0.05f);
					break;
				case 4:
					golds[i]._quantity = pieceSize + Mathf.CeilToInt(pieceSize * 0.1f);
					break;
				}

				// The texture follows the tier, Gold_1 for the smallest through Gold_5 for the
				// largest.
				golds[i].renderer.material.mainTexture = (Texture)AssetLoader.Load("Textures/Items/Gold_" + ( count + 1 ), typeof(Texture));

				count++;
				if(count > 4)
				{
					count = 0;
				}
			}
		}

	}

	private void checkForEyes()
	{
		if(Time.time >= nextEyesPopupTime)
		{
			GameObject loader = GameObject.Find("LevelLoader");
			if(loader)
			{
				Vector3 playerPos = GameManager.GetCurrentPlayer().transform.position;
				FogOfWarFast fow = loader.GetComponentInChildren<FogOfWarFast>();
				// Picks 0 or 1 to choose the scan direction and height of the spawn points.
				int side = Random.Range(0, 2);
				if(side == 1)
				{
					for(int i = -4; i < 4; i++)
					{
						// Points sit about 5 units from the player: i = 0 gives z = 5, i = ±3
						// gives 4 and i = ±4 gives 3. Each point is tried, then its mirror through
						// the player.
						int z = (int)Mathf.Sqrt(25 - Mathf.Pow(i, 2));

						Vector3 v = new Vector3(z, 0, i);
						if(!fow.isUnveiled(playerPos + v))
						{
							// Eyes spawn at the first fogged point, the next try is rescheduled
							// and the scan stops. If no point is fogged, the time stays unchanged,
							// so the check runs again next frame.
							GameObject g = (GameObject)Instantiate(AssetLoader.Load("Effects/FOW Eyes", (typeof(GameObject))), playerPos + v, Quaternion.identity);
							
							nextEyesPopupTime = Time.time + Random.Range(10, 30);
							g.renderer.material.renderQueue += 5;
							break;
						}
						if(!fow.isUnveiled(playerPos - v))
						{
							GameObject g = (GameObject)Instantiate(AssetLoader.Load("Effects/FOW Eyes", (typeof(GameObject))), playerPos - v, Quaternion.identity);
							
							nextEyesPopupTime = Time.time + Random.Range(10, 30);
							g.renderer.material.renderQueue += 5;
							break;
						}
					}
				}
				else
				{
					// Scans from i = 4 down to -3 with spawn points one unit up, the reverse of
					// the other branch.
					for(int i = 4; i > -4; i--)
					{
						int z = (int)Mathf.Sqrt(25 - Mathf.Pow(i, 2));
						
						Vector3 v = new Vector3(z, 1, i);
						if(!fow.isUnveiled(playerPos + v))
						{
							GameObject g = (GameObject)Instantiate(AssetLoader.Load("Effects/FOW Eyes", (typeof(GameObject))), playerPos + v, Quaternion.identity);
							
							nextEyesPopupTime = Time.time + Random.Range(10, 30);
							g.renderer.material.renderQueue += 5;
							break;
						}
						if(!fow.isUnveiled(playerPos - v))
						{
							GameObject g = (GameObject)Instantiate(AssetLoader.Load("Effects/FOW Eyes", (typeof(GameObject))), playerPos - v, Quaternion.identity);
							
							nextEyesPopupTime = Time.time + Random.Range(10, 30);
							g.renderer.material.renderQueue += 5;
							break;
						}
					}
				}
			}
		}
	}
}
