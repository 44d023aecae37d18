/*
 * Runs its action when a HotspotDeleted event arrives for a hotspot whose level is anything but
 * Bad. The event target is cast to int and read as that level, and the method returns true for
 * every event.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Conditions/Hotspot Deleted")]
public class HotspotDeletedCondition : CombatCondition
{
	public HotspotDeletedCondition() : base()
	{}
	
	public override void Init()
	{}
	
	public override bool HandleCombatEvent (GameCombatEvent e)
	{
		if(e.GetEventType() == CombatEventType.HotspotDeleted)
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
