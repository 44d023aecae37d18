/*
 * Turns an attack into a TookDamage combat event whose payload is the damage amount, and sends it
 * to listeners. The amount is either a fixed override or a value scaled by the level gap between
 * attacker and defender.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Actions/Damage")]
public class DamageAction : CombatAction
{
	/// <summary>
	/// Any value of zero or more is used as the damage as it stands; a negative value means damage
	/// is computed from levels.
	/// </summary>
	public float _damageOverride = -1.0f;
	public float _damageMultiplier = 1.0f;
	public float _lowerLevelScale = 6.0f;
	public float _higherLevelScale = 10.0f;

	public DamageAction()
	{}
	
	public override void PerformAction()
	{
		// Both combatants are needed as the event's source and target, so without them no event is
		// sent.
		if(_attacker == null || _defender == null)
		{
			return;
		}
		int attackerLevel = _attacker.GetCharacterData().GetLevel();
		int defenderLevel = _defender.GetCharacterData().GetLevel();
		float damage = 0;
		// The override skips CalculateDamage, so _damageMultiplier does not apply to it.
		if(_damageOverride >= 0.0f)
		{
			damage = _damageOverride;
		}
		else
		{
			damage = CalculateDamage(attackerLevel, defenderLevel);
		}
		
		// Create the damage event
		GameCombatEvent e = CombatSystem.GetInstance().GetNextCombatEvent();
		e.Init(CombatEventType.TookDamage);
		e.SetSource(_attacker);
		e.SetTarget(_defender);
		e.SetObject(damage);
		
		NotifyListeners (e, true);
	}
	
	public float CalculateDamage(int attackerLevel, int defenderLevel)
	{
		float damage = 0;
		bool attackerIsHigher = attackerLevel > defenderLevel;
		int levelDif = Mathf.Abs(attackerLevel - defenderLevel);
		// The level gap is capped at 5, so levels 12 and 3 count as a gap of 5.
		if(levelDif > 5)
		{
			levelDif = 5;
		}
	
		// Higher Level Attack, does more damage
		if(!attackerIsHigher)
		{
			// An attacker at equal or lower level loses damage as the gap grows: with defaults, 6
			// at equal levels, 4 when two levels below, and never under 1.
			damage = _lowerLevelScale - levelDif;
		}
		else
		{
			// A higher attacker gets gap times scale: with defaults, 3 levels above gives 30, and
			// 5 or more gives 50.
			damage = levelDif * _higherLevelScale;
		}
		
		damage *= _damageMultiplier;
		
		return damage;
	}
}
