/*
 * Runs a swarm fight as a series of waves. While no attack is in progress and the cooldown has run
 * out, UpdateCombat starts an enemy attack. When the player's spree is at least
 * SPREE_FOR_FINAL_HIT, it also starts a player attack and shows a full-screen overlay. Each attack
 * is a CombatAttack kept in _attacks. HandleCombatEvent hears the attacks' containers, actions and
 * hit controllers; it turns hotspot events into damage and marks attacks finished. UpdateCombat
 * then removes finished attacks, and once none remain it stops the attack, advances the wave and
 * starts the cooldown. InitializeForCombat, LoadPlayer and LoadEnemy must run before the first
 * update.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwarmMechanic : CombatMechanic, ICombatHandler 
{
	/// <summary>
	/// Spree value at which UpdateCombat adds a player attack alongside the enemy's.
	/// </summary>
	public const int SPREE_FOR_FINAL_HIT = 3;

	private PlayerCombatController _player;
	private SwarmCombatController _enemy;
	public float _minTimeBetweenAttacks;
	private float _timeAttackStopped;
	/// <summary>
	/// Seconds left before the next attack may start, reduced by the real time elapsed since
	/// _timeAttackStopped on each update.
	/// </summary>
	private float _timeUntilAttackCanBeMade;
	
	private HotspotShapeSpecs shapeSpecs;
	
	/// <summary>
	/// Hotspot from the latest hotspot event; its owner decides how AllSpotsHit and TookDamage are
	/// handled.
	/// </summary>
	private Hotspot _lastHitspotHit;
	private bool _attackBeingMade;
	
	private UI3DIcon _swarmFinalAttackOverlay;

	private List<CombatAttack> _attacks;

	// Use this for initialization
	void Start () 
	{
	}
	
	public override bool IsCombatEngaged()
	{
		// Combat stays engaged until the swarm controller reports that all waves are finished, so
		// LoadEnemy must have run.
		return !_enemy.FinishedAllWaves();
	}
	
	public override void InitializeForCombat()
	{
		_swarmFinalAttackOverlay = UI3DIcon.Create3DIcon("SwarmOverlay");
		// The overlay is created, sized and then hidden at once; it is only shown when a player
		// final attack starts.
		_swarmFinalAttackOverlay.SetToFullScreen(5.0f, true);
		_swarmFinalAttackOverlay.Hide();

		_attacks = new List<CombatAttack>();
		
		InitializeSubject();
		
		_enemy = null;
		_lastHitspotHit = null;
		
		_timeUntilAttackCanBeMade = 0.0f;
		
		// One specs object is reused and overwritten by every AttackWithCharacter call.
		shapeSpecs = ScriptableObject.CreateInstance<HotspotShapeSpecs>();
	}
	
	public override void FinishCombat()
	{
		_swarmFinalAttackOverlay.Hide();
		StopCurrentAttack();
		_enemy.KillAllEnemies();
	}
	
	public override void LoadPlayer(PlayerCombatController p)
	{
		if (p == null)
		{
			Debug.LogError("Player combat controller is null");
			return;
		}
		
		_player = p;
	}
	
	public override void LoadEnemy(CharacterCombatController e)
	{
		if (e == null)
		{
			Debug.LogError("Enemy combat controller is null");
			return;
		}
		
		_enemy = e.GetComponent<SwarmCombatController>();
		
		if (_enemy == null)
		{
			Debug.LogError("Trying to load a swarm without swarm controller");
			return;
		}
	}

	public override void UpdateCombat()
	{
		if (_attackBeingMade)
		{
			bool allFinished = true;
			foreach (CombatAttack attack in _attacks)
			{
				attack.CombatUpdate();
			
				if (attack.IsAttackFinished())
				{
					attack.StopCurrentAttack();
					// The method returns straight after removing, so the loop never continues over
					// the changed list; at most one finished attack leaves per update.
					_attacks.Remove(attack);
					return;
				}
				
				allFinished = false;
			}
			
			// allFinished stays true only when _attacks was already empty, that is, once earlier
			// updates have removed every attack.
			if (allFinished)
			{
				StopCurrentAttack();
				// The wave advances only after StopCurrentAttack has destroyed this wave's enemies
				// and set the cooldown.
				_enemy.AdvanceWave();
				_attacks.Clear();
				return;
			}
		}
		else 
		{
			if (_timeUntilAttackCanBeMade > 0.0f)
			{
				float time = Time.time;
				
				// For example, a 2 s cooldown set at time 10 leaves 1.5 after an update at 10.5,
				// and the reference moves to 10.5. The update that reaches zero still returns, so
				// the attack starts one update later.
				_timeUntilAttackCanBeMade -= (time - _timeAttackStopped);
				
				_timeAttackStopped = time;
				return;
			}
			
			if (!_attackBeingMade && IsCombatEngaged())
			{
				AttackWithCharacter(_enemy);
				
				// The player attack runs at the same time as the enemy attack and gets its own
				// CombatAttack.
				if (_player.GetSpree() >= SPREE_FOR_FINAL_HIT)
				{
					AttackWithCharacter(_player);
					_swarmFinalAttackOverlay.Show();
				}
			}
		}
	}
	
	public override bool AttackWithCharacter(CharacterCombatController character, Ability forcedAttack = null)
	{
		InitializeSubject();
		
		if (character == null)
		{
			Debug.LogError("Character is null");
			
			// No context, so fine
			return false;
		}
		
		IAttackBehavior selector = character._attackBehavior;
		if (selector == null)
		{
			Debug.LogError("No attack selector");
			
			// No context again, so fine
			return false;
		}
		
		// The attack is added to _attacks before the ability check, and an attack without an
		// ability is taken out of the list again.
		CombatAttack attackInformation = ScriptableObject.CreateInstance<CombatAttack>();
		attackInformation.Init();
		_attacks.Add(attackInformation);
		
		if (forcedAttack == null)
		{
			attackInformation._currentAttack = selector.GetAbility(character);
		}
		else
		{
			attackInformation._currentAttack = forcedAttack;
		}
		
		if (attackInformation._currentAttack == null)
		{
			Debug.LogError("No attack ability");
			_attacks.Remove(attackInformation);
			
			return false;
		}
		attackInformation._currentAttack.transform.parent = this.transform;
		
		_attackBeingMade = true;
		_lastHitspotHit = null;
		
		shapeSpecs.chanceOfCritical = 0.0f;
		
		shapeSpecs.difficulty = 0;
		
		// Difficulty is the player's spree capped at CombatSystem.GetMaxSprees(); for example, a
		// spree of 5 with a maximum of 3 gives 3.
		int spree = _player.GetSpree();
		if (spree > CombatSystem.GetMaxSprees())
		{
			spree = CombatSystem.GetMaxSprees();
		}
		shapeSpecs.difficulty = spree;
		
		IHotspotHitController hitController = attackInformation._currentAttack.gameObject.GetComponent<IHotspotHitController>();
		shapeSpecs.hitType = hitController.GetHitType();
		
		BaseCharacterController victim = _player;
		// A player attack forces the maximum difficulty and makes the swarm the victim.
		if (character == _player)
		{
			// The swarm is always a 3, so respect that
			shapeSpecs.difficulty = CombatSystem.GetMaxSprees();
			victim = _enemy;
		}
		
		IHotspotShape hotspotShape = attackInformation._currentAttack.gameObject.GetComponent<IHotspotShape>();
		// The container is always built from _player and _enemy; who attacks only changes the
		// difficulty and the action's combatants.
		attackInformation._hotspotContainer = hotspotShape.ExtractHotspotShape(_player, _enemy, shapeSpecs);
		attackInformation._hotspotContainer.InitializeSubject();
		attackInformation._hotspotContainer.AddListener(this);
		
		CombatAction action = attackInformation._currentAttack.gameObject.GetComponent<CombatAction>();
		CombatCondition condition = attackInformation._currentAttack.gameObject.GetComponent<CombatCondition>();
		
		if (action)
		{
			action.Init();
			
			action.InitializeSubject();
			action.SetCombatants(character, victim);
			action.AddListener(this);
		}
		
		if (condition)
		{
			condition.Init();
			// The condition hears both the container's events and this mechanic's own
			// notifications, and is given the action when one exists.
			attackInformation._hotspotContainer.AddListener(condition);
			AddListener(condition);
			
			if (action)
			{
				condition.SetActionToFire(action);
			}
		}
		
		// Exactly one hit controller is created per attack, and index 0 also gets
		// SetupAllowedTime.
		int fingerCount = 1;
		for (int i = 0; i < fingerCount; i++)
		{
			// The controller is cloned from the ability's component so each attack owns a copy,
			// which CombatAttack destroys when the attack is stopped.
			IHotspotHitController hit = (IHotspotHitController) GameObject.Instantiate(hitController);
			hit.gameObject.transform.parent = this.transform;
			hit.Setup(character, attackInformation._hotspotContainer, i);
			if (i == 0)
			{
				hit.SetupAllowedTime();
			}
			hit.Init();
			InputManager.GetInstance().GetInput().AddListener(hit);
			
			hit.AddListener(this);
			if (condition)
			{
				hit.AddListener(condition);
			}
			
			attackInformation._hitControllers.Add(hit);
		}
		return true;
	}
	
	protected override void StopCurrentAttack()
	{
		_attackBeingMade = false;
		
		InitializeSubject();
		
		// Attacks are stopped but left in the list; the call from UpdateCombat clears the list
		// afterwards.
		foreach (CombatAttack attack in _attacks)
		{
			attack.StopCurrentAttack();
		}
		
		_timeAttackStopped = Time.time;
		// Starts the cooldown from now; the idle branch of UpdateCombat counts it down.
		_timeUntilAttackCanBeMade = _minTimeBetweenAttacks;
		
		_enemy.DestroyEnemiesForWave();
	}

	public bool HandleCombatEvent(GameCombatEvent e)
	{
		switch (e.GetEventType())
		{
			case CombatEventType.HotspotDeleted:
			case CombatEventType.HotspotMissed:
			case CombatEventType.HitHotspot:
				// Copy hotspot hit to send with combatEvent
				_lastHitspotHit = (Hotspot)e.GetSource();
				
				// Swarm gets killed for EVERYTHING (TEMPORARILY)
				float damageMultiplier = 0.0f;
				if (_lastHitspotHit.GetOwner() != _player)
				{
					// With 4 swarm objects this gives 1/4*100 = 25; a hotspot owned by the player
					// gives 0.
					damageMultiplier = 1.0f / (float) _enemy.GetNumSwarmObjects() * 100.0f;
				}

				_enemy.TakeDamage(damageMultiplier);
				_player.DealDamage(damageMultiplier);
			break;
		
			// For combos, add successes
			case CombatEventType.AllSpotsHit:
				// Remove all enemies if player hit last spot, otherwise, just make it one wave
				if (_lastHitspotHit.GetOwner() == _player)
				{
					// A player-owned last hotspot means the player's final attack completed, so
					// the whole swarm is killed.
					_enemy.KillAllEnemies();
					
					// Give the player a minor boost
					_enemy.TakeDamage(100);
					_player.DealDamage(100);
				}
				// The event source is the container that raised it, which identifies the attack to
				// mark finished.
				CombatAttack finishedAttack = GetAttackForHotspotContainer((HotspotContainer)e.GetSource());
				
				finishedAttack._attackFinished = true;
				
				// Just auto-count as a success for spree purposes
				_player.AddSuccess();
			break;
			
			case CombatEventType.TookDamage:
				// Damage caused by the player's own attack is ignored.
				if (_lastHitspotHit.GetOwner() == _player)
				{
					// Cannot defend against your own swarm personal attack :()
					break;
				}

				// The enemy's character level is used as the enemy count in this formula.
				float numEnemies = _enemy.GetCharacterData().GetLevel();
				float levelRating = 0.0f;
				float weaponRating = 0.0f;
				float armorRating = 0.0f;
				PlayerData playerData = (PlayerData) _player.GetCharacterData();

				levelRating = -(15.0f - numEnemies) * 0.015f;
				weaponRating = _enemy._weaponRating;
				armorRating = playerData.GetArmorRating();

				float baseDamageAmount = (2.0f * numEnemies / 5.0f) + 2;
				float maxLevelRating = (15.0f - numEnemies) * 0.015f;

				float ratio = (weaponRating + 1) / (armorRating + 1);
				// levelRating is always the negative of maxLevelRating, so the level terms cancel
				// and the multiplier equals ratio.
				float multiplier = (levelRating + maxLevelRating + 1) * ratio;
				
				// For example, level 5 with weapon rating 1 and armor rating 1 gives base 2*5/5+2
				// = 4 and ratio 2/2 = 1, so the player takes 4*1+2 = 6.
				float netDamageAmount = (baseDamageAmount * multiplier) + 2;
				_player.TakeDamage(netDamageAmount);
			break;

			case CombatEventType.ReactionTimeExpired:
				HotspotContainer hContainer = (HotspotContainer)e.GetSource();
				CombatAttack infomation = GetAttackForHotspotContainer(hContainer);
				// Marking the attack finished lets the next UpdateCombat stop and remove it.
				infomation._attackFinished = true;

				_swarmFinalAttackOverlay.Hide();
			break;
			
			case CombatEventType.NoHotspotsLeft:
				HotspotContainer hContainer2 = (HotspotContainer)e.GetSource();
				CombatAttack infomation2 = GetAttackForHotspotContainer(hContainer2);
				infomation2._attackFinished = true;

				_swarmFinalAttackOverlay.Hide();
			break;
		}
		
		// Every event is reported as handled, including types not listed above.
		return true;
	}
	
	/// <summary>
	/// Returns the first attack whose container holds the hotspot, or null.
	/// </summary>
	private CombatAttack GetAttackForHotspot(Hotspot hotspot)
	{
		foreach(CombatAttack attack in _attacks)
		{
			if (attack._hotspotContainer.Contains(hotspot))
			{
				return attack;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Matches by reference and returns null when no listed attack owns the container, for example
	/// once that attack has been removed.
	/// </summary>
	private CombatAttack GetAttackForHotspotContainer(HotspotContainer container)
	{
		foreach(CombatAttack attack in _attacks)
		{
			if (attack._hotspotContainer == container)
			{
				return attack;
			}
		}
		
		return null;
	}
}
