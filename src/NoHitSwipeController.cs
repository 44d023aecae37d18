using System;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/No Hit Swipe")]
public class NoHitSwipeController : IHotspotHitController
{
	private bool _swipeStarted;

	protected override void DoInit ()
	{
		// A negative allowed time turns off the attack time limit.
		_timeAllowedForAttack = -1f;
		SetupAllowedTime();
	}
	
	protected override void DoSetupHitRenderer()
	{
		// Finger 0 uses material slash_1, finger 1 slash_2, and so on.
		_hitRenderer.ChangeMaterial("slash_" + String.Format("{0:0}", GetFingerId() + 1));
	}

	public override bool HandleTouchDown(GameInputEvent e)
	{
		if (!MatchesFingerId(e.GetFingerId()))
			return false;
		
		// A second touch-down during an open swipe is ignored until the drag ends.
		if (_swipeStarted)
			return false;
		
		// Same basic concept
		GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.GestureStarted);
		combatEvent.SetObject(e.GetPosition());
		NotifyListeners(combatEvent, true);

		_swipeStarted = true;
		return true;
	}

	public override bool HandleDrag(GameInputEvent e)
	{
		if (!MatchesFingerId(e.GetFingerId()))
			return false;
		
		// Keep track of last position to calculate a hit
		GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.GesturePerformed);
		combatEvent.SetObject(e.GetPosition());
		NotifyListeners(combatEvent, true);

		return true;
	}

	/// <summary>
	/// Only the drag end of this controller's finger closes the swipe.
	/// </summary>
	public override bool HandleEndDrag(GameInputEvent e)
	{
		if (!MatchesFingerId(e.GetFingerId()))
			return false;
		
		_swipeStarted = false;
		
		// Keep track of last position to calculate a hit
		GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.GestureEnded);
		combatEvent.SetObject(e.GetPosition());
		NotifyListeners(combatEvent, true);

		return true;
	}
} 
