/*
 * Plays each loaded enemy's death ability in turn as a hotspot sequence, one at a time.
 * UpdateCombat waits out the between-attack delay, then starts the first enemy that has not yet
 * played its death and has a death ability, marking it played. When none are left, IsCombatEngaged
 * becomes false. AttackWithCharacter builds the hotspot container and per-finger hit controllers,
 * which all report back to HandleCombatEvent. Events only set _stoppingAttack, and the next
 * UpdateCombat tears the sequence down through StopCurrentAttack, which restarts the delay.
 */
using System.Collections.Generic;

using UnityEngine;

public class ItemMechanic : CombatMechanic, ICombatHandler {

	PlayerCombatController _player;
	List<CharacterCombatController> _enemies;
	/// <summary>
	/// Index in _enemies of the enemy whose death ability is playing. It selects the hotspot target
	/// and the action's second combatant.
	/// </summary>
	int _currentEnemyId;

	Ability _currentAttack;
	bool _attackBeingMade = false;
	/// <summary>
	/// True from InitializeForCombat until an UpdateCombat pass finds no death ability left to
	/// play.
	/// </summary>
	bool _deathAbilitiesRemaining = false;
	bool _stoppingAttack = false;
	public float _minTimeBetweenAttacks;
	float _timeAttackStopped;
	float _timeUntilAttackCanBeMade;

	List<IHotspotHitController> _hitControllers;
	HotspotContainer _hotspotContainer;
	HotspotShapeSpecs shapeSpecs;

	HotspotLevel _lastHitspotHit;

	void Start()
	{
	}

	override public bool IsCombatEngaged()
	{
		return _deathAbilitiesRemaining;
	}

	/// <summary>
	/// Must run before LoadEnemy, which appends to the list created here.
	/// </summary>
	override public void InitializeForCombat()
	{
		InitializeSubject();
		_enemies = new List<CharacterCombatController>();
		_lastHitspotHit = HotspotLevel.None;
		_currentAttack = null;
		_currentEnemyId = 0;
		_attackBeingMade = false;
		_stoppingAttack = false;
		_timeUntilAttackCanBeMade = 0;
		shapeSpecs = ScriptableObject.CreateInstance<HotspotShapeSpecs>();
		_hitControllers = new List<IHotspotHitController>();
		_hotspotContainer = null;
		_deathAbilitiesRemaining = true;
	}
	
	override public void FinishCombat()
	{
		StopCurrentAttack();
	}
	
	override public void LoadPlayer(PlayerCombatController p)
	{
		if (p == null)
		{
			Debug.LogError("Player combat controller is null");
			return;
		}
		_player = p;
	}
	
	/// <summary>
	/// Enemies are kept in load order, which sets the order their death abilities play in.
	/// </summary>
	override public void LoadEnemy(CharacterCombatController e)
	{
		if (e == null)
		{
			Debug.LogError("Enemy combat controller is null");
			return;
		}
		_enemies.Add(e);
	}
	
	override public void UpdateCombat()
	{
		if (_hotspotContainer != null)
		{
			_hotspotContainer.CheckForDeletedHotspots();
		}
		if (_attackBeingMade)
		{
			if (_stoppingAttack)
			{
				StopCurrentAttack();
				_stoppingAttack = false;
			}
		}
		else
		{
			if (_timeUntilAttackCanBeMade > 0)
			{
				float currentTime = Time.time;
				_timeUntilAttackCanBeMade -= currentTime - _timeAttackStopped;
				_timeAttackStopped = currentTime;
			} 
			else 
			{
				// count tracks each enemy's index so _currentEnemyId matches the enemy attacked.
				// The method returns right after starting one, so at most one starts per frame.
				int count = 0;
				foreach (CharacterCombatController character in _enemies)
				{
					if (_attackBeingMade == false)
					{
						if (character.PlayedDeathAlready() == false)
						{
							Ability deathAbility = character.GetDeathAbility();
							if (deathAbility != null)
							{
								character.SetPlayedDeath();
								_currentEnemyId = count;
								// SetPlayedDeath runs first, so a start that returns false is not
								// retried for this enemy.
								if (AttackWithCharacter(character, deathAbility) == false)
								{
									Debug.LogError ("ItemMechanic: Problem playing the death ability");
								}
								_deathAbilitiesRemaining = true;
								return;
							}
						}
					}
					count++;
				}
				// Reached only when no enemy started, so combat is reported as no longer engaged.
				if (_attackBeingMade == false)
				{
					_deathAbilitiesRemaining = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the ability only from forcedAttack. The spree-based difficulty is set, but critical
	/// chance stays 0. The hotspot shape and the action both target the enemy at _currentEnemyId
	/// with the player as the other combatant, while the hit controllers are set up for character.
	/// </summary>
	override public bool AttackWithCharacter(CharacterCombatController character, Ability forcedAttack = null)
	{
		InitializeSubject();

		if (character == null)
		{
			Debug.LogError("Character is null");
			return false;
		}
		
		_currentAttack = forcedAttack;
		_currentAttack.transform.parent = gameObject.transform;
		
		if (_currentAttack == null)
		{
			Debug.LogError("No attack ability");
			return false;
		}
		
		_attackBeingMade = true;
		
		_lastHitspotHit = HotspotLevel.None;
		
		shapeSpecs.chanceOfCritical = 0;
		shapeSpecs.difficulty = 0;
		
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
		
		
		IHotspotShape attackShape = _currentAttack.gameObject.GetComponent<IHotspotShape>();
		_hotspotContainer = attackShape.ExtractHotspotShape(_player, _enemies[_currentEnemyId], shapeSpecs);
		_hotspotContainer.InitializeSubject();
		_hotspotContainer.AddListener(this);
		
		
		CombatAction action = _currentAttack.gameObject.GetComponent<CombatAction>();
		CombatCondition condition = _currentAttack.gameObject.GetComponent<CombatCondition>();
		if  (action)
		{
			action.Init();
			action.InitializeSubject();

			action.SetCombatants(_player, _enemies[_currentEnemyId]);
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
		
		// Example: 3 fingers allowed and an ability maximum of 1 gives one controller. A maximum
		// of 0 keeps 3, and the count is never below 1.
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
			InputManager.GetInstance().GetInput().AddListener(hitController);
			hitController.AddListener(this);
			if (condition)
			{
				hitController.AddListener(condition);
			}
			_hitControllers.Add (hitController);
		}
		
		return true;
	}
	
	void DisableHotspots()
	{
		_hotspotContainer.DisableHotspots();
	}
	
	/// <summary>
	/// Finishes, detaches and destroys each hit controller in one pass, then empties the container
	/// so the next AttackWithCharacter passes its leftover checks.
	/// </summary>
	void RemoveHotspots()
	{
		if (_hitControllers.Count > 0)
		{
			foreach (IHotspotHitController hitController in _hitControllers)
			{
				hitController.Finish();
				InputManager.GetInstance().GetInput().RemoveListener(hitController);
				Destroy(hitController.gameObject);
			}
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
	/// Returns at once when idle. Otherwise it destroys the hotspots, hit controllers and ability
	/// object and starts the between-attack delay, without resetting combatant attack data.
	/// </summary>
	override protected void StopCurrentAttack()
	{
		if (_attackBeingMade == false)
		{
			return;
		}
		InitializeSubject ();
		RemoveHotspots ();
		Destroy (_currentAttack.gameObject);
		_currentAttack = null;
		_attackBeingMade = false;
		
		_timeAttackStopped = Time.time;
		_timeUntilAttackCanBeMade = _minTimeBetweenAttacks;
	}
	
	/// <summary>
	/// A bad hotspot, all spots hit, or no hotspots left all end the death ability, with teardown
	/// waiting for the next UpdateCombat. Other events are ignored, and true is returned in every
	/// case.
	/// </summary>
	public bool HandleCombatEvent(GameCombatEvent e)
	{
		switch (e.GetEventType())
		{
		case CombatEventType.HitHotspot:
			_lastHitspotHit = (HotspotLevel)(int)e.GetTarget();
			if (_lastHitspotHit == HotspotLevel.Bad)
			{
				_stoppingAttack = true;
			}
			break;
			
			
		case CombatEventType.AllSpotsHit:
			_stoppingAttack = true;
			break;
		case CombatEventType.NoHotspotsLeft:
			_stoppingAttack = true;
			break;
			
			
		}
		return true;
	}
}
