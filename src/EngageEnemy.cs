/*
 * Moves an enemy from the maze into combat and back. Touching the living player in maze mode, or a
 * TutorialDone UI event, calls AttemptEngageCombat, which saves the enemy's maze position,
 * rotation and parent. Multicomponent enemies then close the curtains with startFight as the
 * callback, while other enemies may wait for a pending tutorial, do nothing while stunned, or roll
 * a surprise attack and open the pre-battle screen. startFight moves the enemy to the combat spot
 * and starts combat; fleeFight, goBackToMaze, bargainEnemy and killEnemy restore the saved maze
 * placement or remove the enemy. Most transitions raise a MazeEvent to this subject's listeners.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EngageEnemy : MazeEventSubject, IUIHandler {
	private Transform mazeParent;

	public int bargainGoldCost;

	public int bargainCrystalCost;

	public Vector3 _preBattleRotationOffset;

	public Vector3 _preBattleRelScreenPositionOffset;

	public Vector3 _preBattleSurpriseRotationOffset;

	public Vector3 _preBattleSurpriseRelScreenPositionOffset;

	/// <summary>
	/// Played once when the pre-battle screen opens for an enemy that is not multicomponent.
	/// </summary>
	public AudioClip _curtainClip;

	/// <summary>
	/// Maze placement saved by AttemptEngageCombat and restored when leaving combat; killEnemy
	/// treats Vector3.zero as never saved and leaves the transform alone.
	/// </summary>
	private Vector3 mazePos = Vector3.zero;

	private Quaternion mazeRot = Quaternion.identity;

	private bool dead;

	/// <summary>
	/// Time.time at which killEnemy found health at zero or below; zero means the enemy has not
	/// died.
	/// </summary>
	private float timeOfDeath;

	private void Start () {
	}
	
	public void Init () {
	}
	
	private void Update () {
		// Once death is recorded, waits five seconds, then spawns a BigExplosion effect 0.2 units
		// above the enemy and destroys the enemy.
		if (timeOfDeath != 0 && timeOfDeath + 5 < Time.time) {
			// Delay before disipear
			GameObject shockWave = (GameObject) Instantiate(AssetLoader.Load("Effects/BigExplosion", typeof(GameObject)));
			shockWave.transform.position = new Vector3(transform.position.x, transform.position.y + .2f, transform.position.z);
			shockWave.transform.rotation = Quaternion.identity;
			Destroy(this.gameObject);
		}
	}
	
	private void OnTriggerEnter (Collider collidee) {
		// Engages only for the player's collider, only while this enemy has health left and only
		// in maze mode, so contact during combat or after death starts nothing.
		if (collidee.tag.Equals("Player") && GetComponent<CharacterData>().GetHealth() > 0 && GameStateManager.GetInstance().GetGameState().Equals(GameStateManager.GameState.mazeMode)) {
			AttemptEngageCombat();
		}
	}

	/// <summary>
	/// Reached after AttemptEngageCombat adds this enemy as a tutorial listener; TutorialDone
	/// retries the engage. Returns false for every event.
	/// </summary>
	public bool HandleUIEvent(UIEvent e) {
		UIEventType type = e.GetEventType();

		switch(type) {
			case UIEventType.TutorialDone:
			AttemptEngageCombat();
			break;
		}

		return false;
	}
	
	private void AttemptEngageCombat () {
		CharacterCombatController ccc = gameObject.GetComponent<CharacterCombatController>();
		
		if (ccc._characterType != CombatType.Individual) {
			ccc.GetCharacterData().InitializeCharacter();
		}
		
		// Multicomponent enemies skip the tutorial, stun and surprise checks and go straight to
		// combat through the curtain transition.
		if (ccc._characterType == CombatType.MulticomponentIndividual) {
			Renderer[] Rs = GetComponentsInChildren<Renderer>();
			foreach (Renderer R in Rs) {
				R.material.SetColor("_Color", Color.white);
			}
			GameStateManager.GetInstance().Pause(false);
			// These copies let fleeFight, goBackToMaze and killEnemy put the enemy back where it
			// stood in the maze.
			mazePos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			mazeRot = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
			mazeParent = transform.parent;
			GameStateManager.GetInstance().PrepareForCombat();
			GameObject.Find("LevelLoader").GetComponent<AudioSource>().Stop();
			
			MazeEvent engageEvent = MazeSystem.GetInstance().GetNextMazeEvent();
			engageEvent.Init(MazeEventType.EnemyEngaged);
			engageEvent.SetSource(this);
			NotifyListeners(engageEvent);
			
			// startFight is deferred to this callback, which is handed to CloseCurtains instead of
			// being called directly.
			CurtainDelegate startCombatDelegate = delegate {
				startFight();
			};
			GameStateManager.GetInstance().clashSwords();
			GameStateManager.GetInstance().CloseCurtains(startCombatDelegate);
		}
		else {
			PlayerData currentPlayer = GameManager.GetCurrentPlayer();

			//check for tutorial
			Tutorial tut = currentPlayer.CheckCombatTutorial();
			// A pending combat tutorial takes precedence: the enemy waits for TutorialDone instead
			// of engaging now.
			if (tut != null) {
				tut.AddListener(this);
			} else if (!GetComponent<MazeBehaviorController>().isStunned()){
				Renderer[] Rs = GetComponentsInChildren<Renderer>();
				foreach (Renderer R in Rs) {
					R.material.SetColor("_Color", Color.white);
				}
				mazePos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				mazeRot = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
				mazeParent = transform.parent;
				CheckSurpriseAttack(currentPlayer);
				GameObject.Find("LevelLoader").GetComponent<AudioSource>().Stop();
				// Combat is not started here; the pre-battle screen receives this enemy instead.
				PreBattleScreen.CreatePreBattleScreen(this);

				audio.PlayOneShot(_curtainClip);

				MazeEvent engageEvent = MazeSystem.GetInstance().GetNextMazeEvent();
				engageEvent.Init(MazeEventType.EnemyEngaged);
				engageEvent.SetSource(this);
				NotifyListeners(engageEvent);
			}
		}
	}
	
	/// <summary>
	/// Surprise chance depends on the angle between the enemy's facing and the direction from
	/// player to enemy: up to 45 degrees gives 1, up to 135 gives 0.5, beyond that 0.01. The
	/// player's SurpriseAttackChance passive is added and capped at 1, e.g. 0.5 + 0.3 = 0.8.
	/// </summary>
	private void CheckSurpriseAttack (PlayerData player) {
		CharacterCombatController ccc = gameObject.GetComponent<CharacterCombatController>();
		ccc._isBeingSurprised = false;
		Vector3 enemyToPlayer = transform.position - player.transform.position;
		enemyToPlayer.Normalize();
		float angle = Vector3.Angle(enemyToPlayer, transform.forward);
		float probability = 0;
		float absVal = Mathf.Abs(angle);
		if (absVal <= 45) {
			probability = 1;
		}
		else if (absVal <= 135) {
			probability = .5f;
		}
		else {
			probability = .01f;
		}
		if (player.HasAbilityOfType(PassiveAbilityType.SurpriseAttackChance)) {
			probability += player.GetPassiveTotal(PassiveAbilityType.SurpriseAttackChance);
			if (probability > 1) {
				probability = 1;
			}
		}
		// Random.value lies in [0, 1], so a probability of 1 always surprises.
		float rand = Random.value;
		if (rand <= probability) {
			ccc._isBeingSurprised = true;
		}

		// event override
		if (FutureEventsManager.GetInstance().IsEventActive(DateEventType.SleepyEnemyDay)) {
			// An active SleepyEnemyDay forces a surprise whatever the roll gave.
			ccc._isBeingSurprised = true;
		}
	}
	
	/// <summary>
	/// Places the enemy at the origin, or at (20, 1, 1) for swarm enemies, under its saved parent
	/// at unit scale, starts combat with it, counts one use of the equipped weapon and raises
	/// FightingEnemy.
	/// </summary>
	public void startFight () {

		CharacterCombatController charComC = gameObject.GetComponent<CharacterCombatController>();

		if (charComC._characterType == CombatType.MulticomponentIndividual) {
			GameStateManager.GetInstance().removeSwords();
		}
		
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.parent = mazeParent;
		transform.localScale = new Vector3(1, 1, 1);
		
		if (GetComponent<SwarmData>() != null) {
			transform.position = new Vector3(20, 1, 1);
		}

		GameStateManager.GetInstance().StartCombat(this.gameObject);
		audio.Stop();
		
		// Weapon uses
		UnlockableItem currentMeleeWeapon = ItemStoreDataBase.getInstance().getItem(GameManager.GetCurrentPlayer().GetEquippedItem(MountLocation.Weapons).GetComponent<UnlockableItem>().name);
		// The entry is looked up in the store database by the equipped weapon's UnlockableItem
		// name, so that entry's use count is the one raised.
		currentMeleeWeapon.NumUses++;

		MazeEvent engageEvent = MazeSystem.GetInstance().GetNextMazeEvent();
		engageEvent.Init(MazeEventType.FightingEnemy);
		engageEvent.SetSource(this);
		NotifyListeners(engageEvent);
	}
	
	/// <summary>
	/// Fleeing costs the player 16 health, restores the maze placement, returns to maze mode, stuns
	/// the enemy for 5 and raises FleeEnemy.
	/// </summary>
	public void fleeFight () {
		transform.position = mazePos;
		transform.rotation = mazeRot;
		transform.parent = mazeParent;
		transform.localScale = new Vector3(1, 1, 1);
		PlayerData pdata = GameManager.GetCurrentPlayer();
		pdata.RemoveHealth(16);
		GameStateManager.GetInstance().ResetForMaze();
		GameStateManager.GetInstance().UnPause();
		GetComponent<MazeBehaviorController>().Stun(5);
		GameStateManager.GetInstance().OpenCurtains();
		GameStateManager.GetInstance().removeSwords();
		transform.position = mazePos;
		audio.Stop();
		GameObject.Find("LevelLoader").GetComponent<AudioSource>().Play();
		ResourcePanel.GetInstance().Show();
		MazeEvent engageEvent = MazeSystem.GetInstance().GetNextMazeEvent();
		engageEvent.Init(MazeEventType.FleeEnemy);
		engageEvent.SetSource(this);
		NotifyListeners(engageEvent);
	}

	/// <summary>
	/// Restores the maze placement and reopens the maze view, but unlike fleeFight skips
	/// ResetForMaze, the health cost, the stun and any event.
	/// </summary>
	public void goBackToMaze() {
		transform.position = mazePos;
		transform.rotation = mazeRot;
		transform.parent = mazeParent;
		transform.localScale = new Vector3(1, 1, 1);
		transform.position = mazePos;
		GameStateManager.GetInstance().UnPause();
		GameStateManager.GetInstance().OpenCurtains();
		GameStateManager.GetInstance().removeSwords();
	}
	
	/// <summary>
	/// Ends the encounter without a fight: back to the maze, XP from calculateXPreward, then
	/// destruction. It raises FleeEnemy, so listeners cannot tell a bargain from a flee by event
	/// type.
	/// </summary>
	public void bargainEnemy () {
		GameStateManager.GetInstance().ResetForMaze();
		GameStateManager.GetInstance().UnPause();
		GameStateManager.GetInstance().OpenCurtains();
		GameStateManager.GetInstance().removeSwords();
		GameObject.Find("LevelLoader").GetComponent<AudioSource>().Play();
		ResourcePanel.GetInstance().Show();
		HomePanel.GetInstance().Show();
		GameManager.GetCurrentPlayer().AddExperiencePoints(calculateXPreward());
		MazeEvent engageEvent = MazeSystem.GetInstance().GetNextMazeEvent();
		engageEvent.Init(MazeEventType.FleeEnemy);
		engageEvent.SetSource(this);
		NotifyListeners(engageEvent);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// The first product is divided by 5 in integers before the level ratio is applied. Example:
	/// base XP 50, enemy level 3, player level 5 gives 150 / 5 = 30, ratio 16^2.5 / 18^2.5 = 1024 /
	/// 1374.6 ≈ 0.745, and (int)(30 × 0.745 + 1) = 23. Higher player levels shrink the ratio.
	/// </summary>
	private int calculateXPreward() {
		int monsterLevel = GetComponent<CharacterData>().GetLevel();
		int characterBaseXP = GetComponent<CharacterData>()._baseXP ;
		int characterLevel = GameManager.GetCurrentPlayer().GetComponent<CharacterData>().GetLevel();

		int xpReward = (int) (characterBaseXP * monsterLevel / 5 * 
			(Mathf.Pow(2 * monsterLevel + 10, 2.5f) / Mathf.Pow(characterLevel + monsterLevel + 10, 2.5f)) + 1.0f);

		return xpReward;
	}

	/// <summary>
	/// Restores the maze placement if one was saved, then either records the death or, for a
	/// surviving enemy, stuns it for 5 and re-enables its collider.
	/// </summary>
	public void killEnemy () {
		GameObject levelLoader = GameObject.Find("LevelLoader");
		
		if (levelLoader) {
			levelLoader.GetComponent<AudioSource>().Play();
		}
		if (mazePos != Vector3.zero) {
			transform.position = mazePos;
			transform.rotation = mazeRot;
			transform.parent = mazeParent;
			transform.localScale = new Vector3(1, 1, 1);
		}
		if (GetComponent<CharacterData>().GetHealth() <= 0) {
			timeOfDeath = Time.time;
			// Disabling the collider stops OnTriggerEnter from engaging the dying enemy during its
			// five-second countdown.
			collider.enabled = false;
			StatsTracker.GetInstance().monsterKilled();
		}
		else {
			GetComponent<MazeBehaviorController>().Stun(5);
			collider.enabled = true;
		}
	}
}
