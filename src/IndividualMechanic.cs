/*
 * Runs a one-on-one fight between the player and a single enemy as a state machine driven by
 * UpdateCombat each frame. Each frame either tears down a finished attack or, once the
 * between-attack delay has run out, ticks cooldowns and starts a player or enemy attack through
 * AttackWithCharacter. AttackWithCharacter builds a hotspot container and one hit controller per
 * allowed finger, and registers this object as a listener on both, so their events come back
 * through HandleCombatEvent. HandleCombatEvent scores hits, computes damage and calls
 * FinishAttack. FinishAttack only sets a flag, and the real cleanup in StopCurrentAttack runs on
 * the next UpdateCombat. Flick gestures let a player with the Dodge passive dodge enemy attacks.
 */
using System.Collections.Generic;

using UnityEngine;

public class IndividualMechanic : CombatMechanic, ICombatHandler, IGestureHandler {

	PlayerCombatController _player;
	EnemyCombatController _enemy;

	Ability _currentAttack;
	Ability _secondaryAttack;
	CharacterCombatController _currentAttacker;
	CharacterCombatController _currentDefender;
	/// <summary>
	/// _attackBeingMade is true from a successful AttackWithCharacter until StopCurrentAttack.
	/// _stoppingAttack asks UpdateCombat to run that teardown on its next call.
	/// </summary>
	bool _attackBeingMade = false;
	bool _stoppingAttack = false;
	/// <summary>
	/// Delay in seconds after StopCurrentAttack before UpdateCombat may start another attack. It is
	/// counted down in _timeUntilAttackCanBeMade, with _timeAttackStopped holding the last time
	/// sample.
	/// </summary>
	public float _minTimeBetweenAttacks;
	float _timeAttackStopped;
	float _timeUntilAttackCanBeMade;
		
		//Stats
	int _parryMisses = 0;
	/// <summary>
	/// FinishCombat reads these. Five or more parry misses or red-spot hits, or any low-damage
	/// player hit, sets the matching flag on CombatSystem.
	/// </summary>
	int _redSpotsHit = 0;
	bool _dealtLowDmg = false;

	/// <summary>
	/// Holds one hit controller per allowed finger for the current attack. It must be empty when a
	/// new attack starts, and RemoveHotspots empties it.
	/// </summary>
	List<IHotspotHitController> _hitControllers;
	HotspotContainer _hotspotContainer;
	/// <summary>
	/// Reused across attacks. AttackWithCharacter overwrites critical chance, difficulty and hit
	/// type before each hotspot shape is built.
	/// </summary>
	HotspotShapeSpecs shapeSpecs;

	HotspotLevel _lastHitspotHit;

	/// <summary>
	/// Rows are indexed by hit type minus one and columns by the enemy combat type minus one. The
	/// result multiplies player damage; for example row 0, column 2 gives 1.5.
	/// </summary>
	static public float[,] WEAPON_EFFECTIVENESS = new float[,] { { 0.5f, 1f, 1.5f }, { 1f, 1.5f, 0.5f}, { 1.5f, 0.5f, 1f} };
	/// <summary>
	/// Indexed by spree difficulty minus one, capped at index 4, and applied only to player damage.
	/// A difficulty of 3 gives 1.25.
	/// </summary>
	static public float[] RAGE_LEVELS = new float[] { 0.75f,   1f,  1.25f,   1.5f,   2f};

	/// <summary>
	/// Multiplier on damage, reset to 1 at each attack and lowered by GestureStopped. Any value
	/// other than 1 shows the shield icon when damage is computed.
	/// </summary>
	float _stoppedDamageModifier;

	/// <summary>
	/// Allows one dodge per attack. A dodge clears it and FinishAttack restores it.
	/// </summary>
	bool _canDodge = true;
	/// <summary>
	/// Set when the loaded enemy was being surprised. It lets the player attack regardless of
	/// CanAttack and is cleared when that attack finishes.
	/// </summary>
	bool _doSurpriseAttack = false;

	void Start()
	{
	}

	override public bool IsCombatEngaged()
	{
		return true;
	}


	/// <summary>
	/// Resets per-fight state and allocates fresh shape specs and a fresh hit-controller list. It
	/// must run before LoadEnemy, because it sets _enemy to null.
	/// </summary>
	override public void InitializeForCombat()
	{
		_doSurpriseAttack = false;
		InitializeSubject ();
		_enemy = null;
		_lastHitspotHit = HotspotLevel.None;
		_currentAttack = null;
		_attackBeingMade = false;
		_stoppingAttack = false;
		_timeUntilAttackCanBeMade = 0;
		shapeSpecs = ScriptableObject.CreateInstance<HotspotShapeSpecs>();
		_hitControllers = new List<IHotspotHitController>();
		_hotspotContainer = null;

	}
	
			
	/// <summary>
	/// Unregisters the flick listener and tears down any attack in progress, then forwards this
	/// fight's stats to CombatSystem.
	/// </summary>
	override public void FinishCombat()
	{
		if (GestureManager.Exists())
		{
			GestureManager.GetInstance().RemoveGestureListener("Flick", this);
		}
		StopCurrentAttack();

		if (_dealtLowDmg)
		{
			CombatSystem.GetInstance()._dealtLowDmg = true;
		}
		if (_parryMisses >= 5)
		{
			CombatSystem.GetInstance()._badParry = true;
		}
		if (_redSpotsHit >= 5)
		{
			CombatSystem.GetInstance()._hitReds = true;
		}
	}

	/// <summary>
	/// On null input it logs and keeps the previous player. The flick listener is registered only
	/// when the player has the Dodge passive.
	/// </summary>
	override public void LoadPlayer(PlayerCombatController p)
	{
		if (p == null)
		{
			Debug.LogError("Player combat controller is null");
			return;
		}
		_player = p;
		if (_player.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Dodge))
		{
			GestureManager.GetInstance().AddGestureListener("Flick", this);
		}
	}

	/// <summary>
	/// Must follow LoadPlayer, because a surprised enemy calls _player.SetSpree. The surprise flag
	/// is consumed here so it applies only once; a surprised enemy is stunned and the player's
	/// spree is set to the maximum.
	/// </summary>
	override public void LoadEnemy(CharacterCombatController e)
	{
		if (e == null)
		{
			Debug.LogError("Enemy combat controller is null");
			return;
		}
		_enemy = (EnemyCombatController)e;
		_doSurpriseAttack = e._isBeingSurprised;
		e._isBeingSurprised = false;
		if (_doSurpriseAttack)
		{
			e.Stun();
			_player.SetSpree(CombatSystem.GetMaxSprees());
		}

	}

	override public void UpdateCombat()
	{
		// Polled every frame, including between attacks while the container is null.
		if (_hotspotContainer != null)
		{
			_hotspotContainer.CheckForDeletedHotspots();
		}
		if (_attackBeingMade)
		{
			// FinishAttack is reached from inside events raised by the hit controllers and
			// container. It only sets the flag, so those objects are destroyed here, outside their
			// own event dispatch.
			if (_stoppingAttack)
			{
				StopCurrentAttack();
				_stoppingAttack = false;
			}
		}
		else
		{
			// Counts the delay down by real elapsed time. With a delay of 1.0 and a stop at 10.0,
			// a frame at 10.4 leaves 0.6 and a frame at 11.1 leaves -0.1, so the next frame may
			// attack.
			if (_timeUntilAttackCanBeMade > 0)
			{
				float currentTime = Time.time;
				_timeUntilAttackCanBeMade -= currentTime - _timeAttackStopped;
				_timeAttackStopped = currentTime;
			} 
			else 
			{

			// Add to cooldowns
				if (_player.CanAttack() == false)
				{
					_player.AddCooldown(Time.deltaTime);
				}
				// The player attacks by announcing PlayerAttackInitiated to listeners and then
				// handling it here, which calls AttackWithCharacter. A surprise attack skips the
				// CanAttack check.
				if (_player.CanAttack() || _doSurpriseAttack)
				{
					GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
					combatEvent.Init (CombatEventType.PlayerAttackInitiated);
					NotifyListeners(combatEvent, true);
					HandleCombatEvent(combatEvent);
				}
				_enemy.AddCooldown(Time.deltaTime);
				// The enemy cooldown still ticks on a frame where the player starts an attack, but
				// the enemy attacks only if no attack began, so the player wins ties.
				if (_attackBeingMade == false)
				{
					if (_enemy.CanAttack())
					{
						AttackWithCharacter(_enemy);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts one attack by character and returns whether it began. Without forcedAttack, the
	/// character's attack behavior picks the ability, and a null pick returns false quietly. When
	/// the enemy attacks and the player can defend with the Shield passive, the enemy ability
	/// becomes _secondaryAttack and supplies the animation, action and condition, while the
	/// player's first active ability supplies the hotspots and hit controllers.
	/// </summary>
	override public bool AttackWithCharacter(CharacterCombatController character, Ability forcedAttack = null)
	{
		InitializeSubject();
		// Damage stays full unless a GestureStopped event during this attack lowers it.
		_stoppedDamageModifier = 1;

		if (character == null)
		{
			Debug.LogError("Character is null");
			return false;
		}
		IAttackBehavior selector = character._attackBehavior;
		if (selector == null)
		{
			Debug.LogError("No attack selector");
			return false;
		}
		_currentAttacker = character;

		CombatAction action = null;
		CombatCondition condition = null;

		_secondaryAttack = null;

		if (forcedAttack == null)
		{
			_currentAttack = selector.GetAbility(character);
			if (_currentAttack == null)
			{
				// This is ok, but means we shouldn't do any thing
				return false;
			}

			// Reparented under this object; StopCurrentAttack later destroys it.
			_currentAttack.transform.parent = gameObject.transform;

			if (IsPlayerAttacking() == false && _player.CanDefend())
			{
				if (_player.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Shield))
				{
					_secondaryAttack = _currentAttack;
					_currentAttack = _player.GetCharacterData().GetActiveAbility(0);
					_currentAttack.transform.parent = gameObject.transform;
				}
			}
		}
		else
		{
			_currentAttack = forcedAttack;
			_currentAttack.transform.parent = gameObject.transform;
		}


		if (_currentAttack == null)
		{
			Debug.LogError("No attack ability");
			return false;
		}

		Ability attackToPlay = _secondaryAttack;
		
		if (attackToPlay == null)
		{
			attackToPlay = _currentAttack;
		}
		// Cross-fades only when a name is set and the animator has a matching state, then queues a
		// return to idle.
		if (attackToPlay._animationToPlay != null && attackToPlay._animationToPlay != string.Empty
		    && character.GetAnimator() != null && character.GetAnimator()[attackToPlay._animationToPlay] != null)
		{
			character.GetAnimator().CrossFade(attackToPlay._animationToPlay);
			character.GetAnimator().CrossFadeQueued("idle");
		}

		action = attackToPlay.gameObject.GetComponent<CombatAction>();
		condition = attackToPlay.gameObject.GetComponent<CombatCondition>();

		if (IsPlayerAttacking())
		{
			_currentDefender = _enemy;
		}
		else
		{
			_currentDefender = _player;
		}
		_attackBeingMade = true;

		character.ResetAttackCooldown();
		
		_lastHitspotHit = HotspotLevel.None;
		
		shapeSpecs.chanceOfCritical = 0;
		shapeSpecs.difficulty = 0;

		if (IsPlayerAttacking())
		{
			_currentDefender = _enemy;
		}
		else
		{
			_currentDefender = _player;
		}


		// Critical chance follows the player's rage level whichever side attacks. Difficulty is
		// the player's spree clamped to the maximum, and it later indexes RAGE_LEVELS.
		shapeSpecs.chanceOfCritical = _player.GetRageLevel();
		int spree = _player.GetSpree();
		if (spree > CombatSystem.GetMaxSprees())
		{
			spree = CombatSystem.GetMaxSprees();
		}
		shapeSpecs.difficulty = spree;
		IHotspotHitController attackHotspotHit = _currentAttack.gameObject.GetComponent<IHotspotHitController>();
		shapeSpecs.hitType = attackHotspotHit.GetHitType();
	
		if (_hitControllers.Count > 0)
		{
			Debug.LogError ("Hit controllers wasn't properly released");
		}	


		// A real hotspot shape is built when the player attacks or can defend. Otherwise an empty
		// container is added, so the listener setup and teardown below still have an object to
		// use.
		if (IsPlayerAttacking() || _player.CanDefend())
		{
			IHotspotShape attackShape = _currentAttack.gameObject.GetComponent<IHotspotShape>();
			_hotspotContainer = attackShape.ExtractHotspotShape(_player, _enemy, shapeSpecs);
		}
		else
		{
			_hotspotContainer = gameObject.AddComponent<HotspotContainer>();
		}
		_hotspotContainer.InitializeSubject();
		_hotspotContainer.AddListener(this);
		
		
		if  (action)
		{
			action.Init();
			action.InitializeSubject();

			action.SetCombatants(_currentAttacker, _currentDefender);
			action.AddListener(this);
		}
		if (condition)
		{
			condition.Init();
			_hotspotContainer.AddListener(condition);
			AddListener(condition);
			if  (action)
			{
				condition.SetActionToFire(action);
			}
		}
		
		if (_hitControllers.Count > 0)
		{
			Debug.LogError("Hit controllers not properly cleared out");
		}
		
		// Sets one hit controller per finger. The count is the input's allowed number, lowered to
		// the ability's maximum when that is positive, and never below 1. For example, 5 allowed
		// with a maximum of 2 gives 2, and a maximum of 0 keeps 5.
		int fingersAllowed = InputManager.GetInstance().GetInput().GetNumberFingersAllowed();
		if (attackHotspotHit.GetMaxFingers() > 0)
		{
			fingersAllowed = Mathf.Min(attackHotspotHit.GetMaxFingers(), InputManager.GetInstance().GetInput().GetNumberFingersAllowed());
		}
		if (fingersAllowed <= 0)
		{
			fingersAllowed = 1;
		}
		
		for (int i = 0; i < fingersAllowed; i++)
		{
			IHotspotHitController hitController = (IHotspotHitController)Instantiate(attackHotspotHit);
			hitController.transform.parent = gameObject.transform;
			hitController.Setup(character, _hotspotContainer, i);
			if (i == 0)
			{
				hitController.SetupAllowedTime();
			}
			hitController.Init();
			// Each controller listens to input and reports to this object and to any condition.
			InputManager.GetInstance().GetInput().AddListener(hitController);
			hitController.AddListener(this);
			if (condition)
			{
				hitController.AddListener(condition);
			}
			_hitControllers.Add (hitController);
		}

		// The dodge arrows are parented to the current attack, so they are destroyed with it in
		// StopCurrentAttack. They sit 2 units left and right of the player, 1 up and 5 forward, in
		// the player's local space.
		if (IsPlayerAttacking() == false && _player.CanDefend())
		{
			if (_player.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Dodge))
			{
				GameObject arrowLeft = (GameObject)Instantiate(AssetLoader.Load("Effects/dodge/dodge_arrows_l", typeof(GameObject)));
				GameObject arrowRight = (GameObject)Instantiate(AssetLoader.Load("Effects/dodge/dodge_arrows_r", typeof(GameObject)));
				arrowLeft.transform.parent = _currentAttack.gameObject.transform;
				arrowRight.transform.parent = _currentAttack.gameObject.transform;
				arrowLeft.transform.position = _player.transform.TransformPoint(new Vector3(-2, 1, 5));
				arrowRight.transform.position = _player.transform.TransformPoint(new Vector3(2, 1, 5));
			}
		}

		return true;
	}

	void DisableHotspots()
	{
		_hotspotContainer.DisableHotspots();
	}

	/// <summary>
	/// Leaves both the controller list and the container empty, so the next AttackWithCharacter
	/// passes its leftover checks.
	/// </summary>
	void RemoveHotspots()
	{
		foreach (IHotspotHitController hitController in _hitControllers)
		{
			// Hit controllers are destroyed here. Input listeners are removed as well, since this
			// can be reached without FinishAttack having called DisableHitControllers.
			InputManager.GetInstance().GetInput().RemoveListener(hitController);
			Destroy(hitController.gameObject);
		}
		_hitControllers.Clear();

		
		if (_hotspotContainer != null)
		{
			_hotspotContainer.DeleteHotspots();
			_hotspotContainer.InitializeSubject();
			_hotspotContainer = null;
		}
	}

	/// <summary>
	/// Returns at once when no attack is active, so FinishCombat can call it without checking.
	/// Otherwise it destroys the hotspots, hit controllers and both ability objects, starts the
	/// between-attack delay from now, and resets both combatants' attack data.
	/// </summary>
	override protected void StopCurrentAttack()
	{
		if (_attackBeingMade == false)
		{
			return;
		}
		RemoveHotspots ();
		InitializeSubject ();
		Destroy (_currentAttack.gameObject);
		if (_secondaryAttack != null)
		{
			Destroy (_secondaryAttack.gameObject);
		}
		_currentAttack = null;
		_secondaryAttack = null;
		_attackBeingMade = false;

		_timeAttackStopped = Time.time;
		_timeUntilAttackCanBeMade = _minTimeBetweenAttacks;

		_player.ResetAttackData();
		_enemy.ResetAttackData();
	}

	/// <summary>
	/// Compares against the attacker of the current or most recent attack, because _currentAttacker
	/// is not cleared on stop.
	/// </summary>
	public bool IsPlayerAttacking()
	{
		return (_currentAttacker == _player);
	}

	/// <summary>
	/// Finishes each controller and detaches it from input but keeps it alive. RemoveHotspots
	/// destroys it on the next UpdateCombat.
	/// </summary>
	void DisableHitControllers()
	{
		if (_hitControllers.Count > 0)
		{
			foreach (IHotspotHitController hitController in _hitControllers)
			{
				hitController.Finish();
				InputManager.GetInstance().GetInput().RemoveListener(hitController);
			}
		}
	}

	/// <summary>
	/// Only marks the attack for teardown on the next UpdateCombat and stops input. A surprise
	/// attack also drops the spree to 1 once used, and dodging is re-enabled.
	/// </summary>
	void FinishAttack()
	{
		if (_doSurpriseAttack)
		{
			_player.SetSpree(1);
			_doSurpriseAttack = false;
		}
		_stoppingAttack = true;
		_canDodge = true;
		DisableHitControllers();

	}

	/// <summary>
	/// Receives events from the hotspot container, hit controllers, combat actions and this object
	/// itself, and returns true in every case.
	/// </summary>
	public bool HandleCombatEvent(GameCombatEvent e)
	{
		switch (e.GetEventType())
		{
		case CombatEventType.HitHotspot:
				// The target carries the hotspot level as an integer. A bad hotspot ends the
				// player's attack with a block. During an enemy attack it only disables the
				// remaining hotspots, counts a red-spot hit and marks the player's mistake.
				_lastHitspotHit = (HotspotLevel)(int)e.GetTarget();
				if (_lastHitspotHit == HotspotLevel.Bad)
				{
					if (IsPlayerAttacking())
					{
						FinishAttack();
						_currentAttacker.BeBlocked();
					}
					else
					{
						DisableHotspots();
						_redSpotsHit++;
						_currentDefender.MakeMistake();
					}
				}
				break;
		case CombatEventType.PlayerAttackInitiated:
				if (AttackWithCharacter(_player) == false)
				{
					// This is fine, we just don't want to do anything in this case
				}
				break;
		// Hitting every spot counts as a block when the enemy attacks and as a success when the
		// player attacks. Either way GestureCompleted is announced and the attack finishes.
		case CombatEventType.AllSpotsHit:
				bool madeAttack = true;
				if (_currentAttacker != _player)
				{
					_currentAttacker.BeBlocked();
					_currentDefender.Block();
				}
				else
				{
					_player.AddSuccess();
				}
				if (madeAttack)
				{
					GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
					combatEvent.Init (CombatEventType.GestureCompleted);
					NotifyListeners(combatEvent, true);

					FinishAttack();
				}
				break;



		case CombatEventType.TookDamage:
			if (_stoppedDamageModifier != 1.0f)
			{
				CombatDecals.CreateShieldIcon();
			}

			// Uses the attacker's level, so enemy damage scales with the enemy's level.
			float level = (float)_currentAttacker.GetCharacterData().GetLevel();

			float damageMod = 0;
			float weaponStat = 0;
			float armorStat = 0;
			float completeEffectMod = 1;
			float sameTypeModifier = 1;
			

			PlayerData playerData = (PlayerData)_player.GetCharacterData();

			if (IsPlayerAttacking())
			{
				damageMod = playerData.GetNonWeaponDamageModifier();
				weaponStat = playerData.GetWeaponRating();
				armorStat = _enemy._armorRating;
				completeEffectMod = WEAPON_EFFECTIVENESS[(((int)shapeSpecs.hitType) - 1), (int)_enemy._combatType - 1];

				PassiveAbilityType moveType = PassiveAbilityType.SwipeDamagePercChange;
				switch (shapeSpecs.hitType)
				{
					case HitType.Swipe:
						moveType = PassiveAbilityType.SwipeDamagePercChange;
						sameTypeModifier = 1.0f;
						break;
					case HitType.Tap:
						moveType = PassiveAbilityType.TapDamagePercChange;
						sameTypeModifier = .25f;
						break;
					case HitType.TapNHold:
						moveType = PassiveAbilityType.TapNHoldDamagePercChange;
						sameTypeModifier = .33f;
						break;
				}

				List<PassiveAbility> passives = _player.GetCharacterData().GetPassiveAbilitiesOfType(moveType);
				foreach (PassiveAbility pAbility in passives)
				{
					damageMod += pAbility._value;
				}

				
				CombatDecals.CreateRandomDamageIcon();
			}
			else
			{
				// This cancels levelMod below, so before the stop modifier enemy damage is (2 *
				// level / 5 + 2) * (weapon + 1) / (armor + 1) + 2.
				damageMod = ((15 - level) * 0.015f * -1);
				weaponStat = _enemy._weaponRating;
				armorStat = playerData.GetArmorRating();
				completeEffectMod = 1;
			}

			
			// Player example with attacker level 10, weapon 9, armor 4, no passives, a swipe,
			// effectiveness 1 and difficulty 2. Base is 6, level mod 0.075, efficiency 2 and
			// damage 2.15, giving 1.0 * (6 * 2.15 + 2) = 14.9.
			float otherBaseDamage = (2 * level / 5) + 2;
			float levelMod = ((15 - level) * 0.015f);

			float damageEff = (((weaponStat + 1) / (armorStat + 1)));
			float damage = (damageMod + levelMod + 1) * damageEff;
			int index = shapeSpecs.difficulty - 1;
			if (index > 4)
			{
				index = 4;
			}
			float critModifier = RAGE_LEVELS[index];

			float dmgBeforeShield;
			if (IsPlayerAttacking())
			{
				dmgBeforeShield = critModifier * (otherBaseDamage * damage + 2) * completeEffectMod * sameTypeModifier;
			}
			else
			{
				dmgBeforeShield = (otherBaseDamage * damage + 2) * completeEffectMod * sameTypeModifier;
			}

			// Low damage is judged before the rage and move-type scaling. Every enemy hit that
			// reaches this point counts as a parry miss.
			if (IsPlayerAttacking() && (otherBaseDamage * damage + 2) * completeEffectMod <= 5)
			{
				_dealtLowDmg = true;
			}
			else if (IsPlayerAttacking() == false)
			{
				_parryMisses++;
			}

			float dmg = dmgBeforeShield * _stoppedDamageModifier;
			// Non-positive damage, such as after a gesture stopped in full, counts as a block and
			// returns before TakeDamage.
			if (dmg <= 0)
			{
				_currentAttacker.MakeMistake();
				_currentDefender.Block();
				return true;
			}

			// The attacker is credited only when TakeDamage reports that the damage landed.
			if (_currentDefender.TakeDamage (dmg))
			{
				_currentAttacker.DealDamage(dmg);
			}
			
			break;


		case CombatEventType.GestureStopped:
			{
				// Stores the remaining fraction. Stopping 0.4 leaves 0.6 of the damage for any
				// later TookDamage in this attack.
				float percentToStop = (float)e.GetObject();
				_stoppedDamageModifier = (1 - percentToStop);
				break;
			}

		case CombatEventType.GestureEnded:
			// Ending a gesture early is penalized only during the player's own attack.
			if (IsPlayerAttacking())
			{
				_currentAttacker.MakeMistake();
				_currentDefender.Block();

				FinishAttack();
			}
			break;

		case CombatEventType.ReactionTimeExpired:
		case CombatEventType.NoHotspotsLeft:
			// Both events end the attack, and only the player's attack records a mistake.
			FinishAttack();
			if (IsPlayerAttacking())
			{
				_currentAttacker.MakeMistake();
			}
			break;


		}
		return true;
	}

	///GESTURES
	public bool HandleGestureEvent(GestureEvent e)
	{
		// Flicks only dodge an enemy attack in progress that the player can defend. One dodge is
		// allowed per attack, but later flicks are still reported as handled.
		if (_attackBeingMade == false)
		{
			return false;
		}
		if (IsPlayerAttacking())
		{
			return false;
		}
		if (_player.CanDefend() == false)
		{
			return false;
		}
		switch (e.GetEventType())
		{
			case GestureEventType.FlickLeft:
				if (_canDodge == true)
				{
					_player.Dodge(DodgeDirection.Left);
					_canDodge = false;
				}
				return true;
			case GestureEventType.FlickRight:
				if (_canDodge == true)
				{
					_player.Dodge(DodgeDirection.Right);
					_canDodge = false;
				}
				return true;
			default:
				return false;
		}
	}
}
