/*
 * Runs its action when the reaction time expires without an AllSpotsHit event having arrived since
 * the last Init. It returns false for every event.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Conditions/Gesture Not Complete")]
public class GestureNotCompletedCondition : CombatCondition
{
	/// <summary>
	/// Set by AllSpotsHit and cleared only by Init, so a hit stays recorded until Init runs again.
	/// </summary>
	bool _allSpotsHit;
	
	public GestureNotCompletedCondition() : base()
	{}
	
	public override void Init()
	{
		_allSpotsHit = false;
	}
	
	public override bool HandleCombatEvent (GameCombatEvent e)
	{
		switch(e.GetEventType())
		{
		case CombatEventType.AllSpotsHit:
			_allSpotsHit = true;
			break;
		case CombatEventType.ReactionTimeExpired:
			if(!_allSpotsHit && _actionToFire != null)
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
