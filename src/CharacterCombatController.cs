/*
 * Holds the combat state every fighter shares: attack cooldown, stun timer, death flag and a
 * played-death flag. Each public action (TakeDamage, Block, BeBlocked, Stun, Unstun, Die, Win,
 * Lose, MakeMistake) plays a sound from the required CharacterSounds component and then calls a
 * protected Do hook. Subclasses override those hooks for their animations and effects.
 * CombatUpdate must run each frame, because it counts down the stun time that subclasses set in
 * DoStun. Cooldown grows through AddCooldown, and attacks are allowed once it reaches the current
 * attack speed.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSounds))]
public abstract class CharacterCombatController : BaseCharacterController
{
	/// <summary>
	/// The cooldown an attack needs. DoInit and ResetAttackCooldown copy it into
	/// _currentAttackSpeed.
	/// </summary>
	public float _attackSpeed = .5f;
	
	protected override void DoInit()
	{
		_currentAttackCooldown = 0.0f;
		_stunTimeRemaining = 0.0f;
		_isDead = false;
		_isStunned = false;
		_currentAttackSpeed = _attackSpeed;
	}
	
	public virtual void   InitializeForCombat()
	{
		DoInit();
		InitializeBaseCharacter();
	}
	
	public virtual void   DeinitializeForCombat()
	{
	}

	public Ability GetDeathAbility()
	{
		if (_deathAbility == null)
		{
			return null;
		}

		// Each call returns a new copy of the assigned ability, so callers never share one
		// instance.
		return (Ability)Instantiate(_deathAbility);
	}
	
	public virtual bool CanDie()
	{
		return GetCharacterData().GetHealth() <= 0.0f && !IsDead();
	}
	
	public bool IsDead()
	{
		return _isDead;
	}
	
	public bool IsStunned()
	{
		return _isStunned;
	}
	
	public float GetAttackSpeed()
	{
		return _currentAttackSpeed;
	}
	
	public float GetCooldownPercentage()
	{
		// Example: speed 0.5 and cooldown 0.25 give 0.5; a cooldown of 0.75 gives 1.5, which is
		// clamped to 1.0. A speed of zero counts as fully ready.
		float speed = _currentAttackSpeed;
		if (speed == 0.0f)
			return 1.0f;
		
		float percent = _currentAttackCooldown / speed;
		if (percent > 1.0f)
			percent = 1.0f;
		
		return percent;	
	}
	
	public float GetAttackCooldown()
	{
		return _currentAttackCooldown;
	}
	
	public void AddCooldown(float timeToAdd)
	{
		// Cooldown does not build up while stunned.
		if (IsStunned())
			return;
		
		_currentAttackCooldown += timeToAdd;
	}
	
	public bool CanAttack()
	{
		return GetCooldownPercentage() >= 1.0f && CanDoAttack() && !IsStunned();
	}
	
	public virtual bool CanDefend()
	{
		return false;
	}
	
	public void ResetAttackCooldown()
	{
		_currentAttackCooldown = 0.0f;
		_currentAttackSpeed = _attackSpeed;
	}
		
	public void CombatUpdate()
	{
		if (!IsDead() )
		{
			if (IsStunned())
			{
				// The stun timer runs only while alive. This path clears the stun without the
				// unstun sound that Unstun plays.
				_stunTimeRemaining -= Time.deltaTime;
				if (_stunTimeRemaining <= 0.0f)
				{
					_stunTimeRemaining = 0.0f;
					_isStunned = false;
					DoUnstun();
				}
			}
		}

		// The subclass update runs even for a dead character.
		DoCombatUpdate();
	}
	
	protected virtual void DoCombatUpdate()
	{
	}
	
	public virtual void ResetAttackData()
	{
	}
		
	public void ResetPlayedDeath()
	{
		_playedDeathAlready = false;
	}
	
	public void SetPlayedDeath()
	{
		_playedDeathAlready = true;	
	}
	
	public bool PlayedDeathAlready()
	{
		return _playedDeathAlready;
	}
	
	public void Die()
	{
		// Setting the flag first makes CanDie false from this point on.
		_isDead = true;
		if (IsStunned())
			DoUnstun();

		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomDieSound();
		
		DoDie();
	}

	public void DealDamage(float damage)
	{
		DoDealDamage(damage);		
	}
	
	/// <summary>
	/// A hit always ends an earlier stun, whether or not damage lands, before DoTakeDamage (which
	/// may stun anew, or change the amount before it is removed).
	/// </summary>
	public bool TakeDamage(float damage)
	{
		CharacterData characterData = GetCharacterData();
		// With no CharacterData the hit is ignored and any stun stays.
		if (characterData == null)
			return false;

		Unstun();
		// DoTakeDamage may change the amount through ref. When it returns false, no sound plays,
		// no health is removed and the hit reports false.
		if (DoTakeDamage(ref damage))
		{
			CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
			sounds.PlayRandomDamageSound();
			
			characterData.RemoveHealth(damage);
		
			return true;
		}
		
		return false;
	}
	
	public void Block()
	{
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomBlockSound();
		
		DoBlock();
	}
	
	public void BeBlocked()
	{
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomBlockedSound();
		DoBeBlocked();
	}
	
	public void MakeMistake()
	{
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomBadSound();
		
		DoMakeMistake();
	}
	
	public void Win()
	{
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomWinSound();
		
		DoWin();
	}
	
	public void Lose()
	{
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomLoseSound();
		DoLose();
	}
	
	public void Stun()
	{
		// A repeated stun returns here, so the stun timer is not restarted.
		if (IsStunned())
			return;

		_isStunned = true;		
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomStunSound();
		DoStun();
			
	}
	
	public void Unstun()
	{
		if (!IsStunned())
			return;
		
		CharacterSounds sounds = gameObject.GetComponent<CharacterSounds>();
		sounds.PlayRandomUnstunSound();
		// The flag is cleared before DoUnstun, so the hook already sees the character as not
		// stunned.
		_isStunned = false;
		DoUnstun();
	}

	protected virtual bool CanDoAttack()
	{
		return true;
	}
	
	protected virtual void DoDie()
	{
	}

	protected virtual bool DoTakeDamage(ref float damageTaken)
	{
		return true;
	}

	protected virtual void DoDealDamage(float damage)
	{
	}
	
	protected virtual void DoBlock()
	{
	}
	
	protected virtual void DoBeBlocked()
	{
	}

	protected virtual void DoMakeMistake()
	{
	}
	
	protected virtual void DoWin()
	{		
	}
	
	protected virtual void DoLose()
	{
	}
	
	protected virtual void DoStun()
	{
	}
	
	protected virtual void DoUnstun()
	{
	}
	
	public string _fightCorridor;
	public CombatType _characterType;
	public IAttackBehavior _attackBehavior;
	float _currentAttackCooldown;
	protected float _currentAttackSpeed;
	bool _isDead;
	protected bool _isStunned;
	/// <summary>
	/// Set by subclasses in DoStun and counted down in CombatUpdate.
	/// </summary>
	protected float _stunTimeRemaining;
	public Ability _deathAbility;
	public bool _isBeingSurprised;
	bool _playedDeathAlready;
}
