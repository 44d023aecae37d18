/*
 * Runs its action when a HotspotMissed event arrives for a hotspot whose level is anything but
 * Bad. The event target is cast to int and read as that level, and the method returns true for
 * every event.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Conditions/Hotspot Missed")]
public class HotspotMissedCondition : CombatCondition
{
	public HotspotMissedCondition() : base()
	{}
	
	public override void Init()
	{
	}
	
	public override bool HandleCombatEvent (GameCombatEvent e)
	{
		if(e.GetEventType() == CombatEventType.HotspotMissed)
		{
			HotspotLevel level = (HotspotLevel)((int)e.GetTarget());
			if(level != HotspotLevel.Bad)
			{
				_actionToFire.PerformAction();
			}
		}
		return true;
	}
	
	public override bool ConditionMet()
	{
		return false;
	}
}
