/*
 * Completes a pinch hotspot once the pinch has moved a target distance away from its starting
 * size, in either direction. PinchStarted records the starting size. Each grow or shrink event
 * reports the distance covered, clamped to the target, to listeners as a fraction of the target.
 * When the target is reached, it sends a stop event and finishes the container successfully.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/Relative Pinch")]
public class RelativePinchHitController : IHotspotHitController, IGestureHandler {	
	private float _initialSize;
	private float _pinchDistance;
	public float _targetDistance;

	public override int GetMaxFingers()
	{
		return 1;		
	}
	
	protected override void DoInit ()
	{
		_initialSize = 0.0f;
		_pinchDistance = 0.0f;
		
		// For hotspot hits
		GestureManager.GetInstance().AddGestureListener("Pinch", this);
	}

	protected override void DoFinish()
	{
		if (GestureManager.Exists())
			GestureManager.GetInstance().RemoveGestureListener("Pinch", this);
	}
	
	public bool HandleGestureEvent(GestureEvent e)
	{		
		// An event type outside the switch leaves currentSize at 0, so the distance becomes the
		// initial size itself.
		float currentSize = 0.0f;
		
		switch(e.GetEventType())
		{
		case GestureEventType.PinchStarted:
			_initialSize = (float)e.GetObject();
			return true;
		case GestureEventType.PinchGrow:
			currentSize = (float)e.GetObject();
			break;
		case GestureEventType.PinchShrink:
			currentSize = (float)e.GetObject();
			break;
		case GestureEventType.PinchEnded:
			return true;
		}
		
		// Get current distance and send out event for size changes
		_pinchDistance = Mathf.Abs(currentSize - _initialSize);
		
		// Only send out to targetDistance max
		if (_pinchDistance > _targetDistance)
			_pinchDistance = _targetDistance;
		
        // Example: with an initial size of 100, a current size of 160 and a target of 50, the
        // distance of 60 clamps to 50 and the percentage is 1. That completes the pinch.
        float percentage = _pinchDistance / _targetDistance;
		GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
		combatEvent.Init(CombatEventType.GesturePerformed);
		combatEvent.SetObject(percentage);
		NotifyListeners(combatEvent, true);
		
		// Check to see if pinch is done
		if (_pinchDistance >= _targetDistance)
		{
			// Hit now held in memory
			GameCombatEvent combatEventEnd = CombatSystem.GetInstance().GetNextCombatEvent();
			combatEventEnd.Init(CombatEventType.GestureStopped);
            combatEventEnd.SetObject(percentage);
			NotifyListeners(combatEventEnd, true);
			_hotspotContainer.Finish(true);
		}
		
		return false;
	}
}
