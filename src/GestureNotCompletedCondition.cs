using UnityEngine;

[AddComponentMenu("Combat/Abilities/Conditions/Gesture Not Complete")]
public class GestureNotCompletedCondition : CombatCondition
{
	bool _gotAllHitpoints;
	
	public GestureNotCompletedCondition() : base()
	{}
	
	public override void Init()
	{
		_gotAllHitpoints = false;
	}
	
	public override bool HandleCombatEvent (GameCombatEvent e)
	{
		switch(e.GetEventType())
		{
		case CombatEventType.AllSpotsHit:
			_gotAllHitpoints = true;
			break;
		case CombatEventType.ReactionTimeExpired:
			if(!_gotAllHitpoints && _actionToFire != null)
			{
				_actionToFire.PerformAction();
			}
			break;
		}
		return false;
	}
	
	public override bool ConditionMet()
	{
		return false;
	}
}
