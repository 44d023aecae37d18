/*
 * Runs its configured action whenever an AllSpotsHit combat event arrives and returns true for
 * every event; ConditionMet always reports false.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Conditions/All Hit")]
public class AllSpotsHitCondition : CombatCondition
{
	public AllSpotsHitCondition() : base()
	{}
	
	public override void Init()
	{}
	
	public override bool HandleCombatEvent (GameCombatEvent e)
	{
		if(e.GetEventType() == CombatEventType.AllSpotsHit)
		{
			_actionToFire.PerformAction();
		}
		return true;
	}
	
	public override bool ConditionMet()
	{
		return false;
	}
}
