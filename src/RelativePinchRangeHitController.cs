/*
 * Grades a pinch by how close its change from the starting size comes to a randomly varied target
 * distance. PinchStarted records the start size. Each grow or shrink event updates a rating and
 * broadcasts progress as a fraction of the target, capped at 2. PinchEnded sends a stop event
 * carrying the last rating. This controller does not finish the hotspot container itself.
 */
using System;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/Relative Range Pinch")]
public class RelativePinchRangeHitController : IHotspotHitController, IGestureHandler {
    public const float MAX_PERCENTAGE = 2.0f;

	private float _initialSize;
	private float _pinchDistance;
	public float _goodCutoff;
	public float _okCutoff;
	public float _targetDistance;
	public float _maxVariationDistance;
    /// <summary>
    /// Holds 1, 0.6 or 0; UpdateSize sets it and FinalizePinch sends it.
    /// </summary>
    private float _perfectionRating;

	public override int GetMaxFingers()
	{
		return 1;		
	}
	
	protected override void DoInit ()
	{
		_initialSize = 0.0f;
		_pinchDistance = 0.0f;

		// Add random time to target distance
        _targetDistance += (UnityEngine.Random.value * 0.5f * _maxVariationDistance) - (UnityEngine.Random.value * 0.5f * _maxVariationDistance);
        _perfectionRating = 0f;
		
		// For hotspot hits
		GestureManager.GetInstance().AddGestureListener("Pinch", this);
	}

    private void FinalizePinch()
    {
        GameCombatEvent combatEventEnd = CombatSystem.GetInstance().GetNextCombatEvent();
        combatEventEnd.Init(CombatEventType.GestureStopped);
        combatEventEnd.SetObject(_perfectionRating);
        NotifyListeners(combatEventEnd, true);
    }

	protected override void DoFinish()
	{
		if (GestureManager.Exists())
			GestureManager.GetInstance().RemoveGestureListener("Pinch", this);
	}
	
	public bool HandleGestureEvent(GestureEvent e)
	{		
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
            // If no grow or shrink event came before the end, the rating is still the 0 set in
            // DoInit.
            FinalizePinch();
			return true;
		}

        // Update servicing
		         UpdateSize(currentSize);
		
		return true;
	}

    private void UpdateSize(float newSize)
    {
        // Get current distance and send out event for size changes
        _pinchDistance = Mathf.Abs(newSize - _initialSize);

        // All this does is decide on the perfection rating
        
        float difference = Mathf.Abs(_pinchDistance - _targetDistance) / _targetDistance;

        // Send out percentage for how close we are
        float percentage = _pinchDistance / _targetDistance;
        // The cap keeps overshoot from growing without limit, so the deviation from 1 used below
        // can never exceed 1.
        if (percentage > MAX_PERCENTAGE)
            percentage = MAX_PERCENTAGE;

        GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
        combatEvent.Init(CombatEventType.GesturePerformed);
        combatEvent.SetObject(percentage);
        NotifyListeners(combatEvent, true);

        Debug.Log("Pinch distance from target is: " + difference);
        // Example: target 100 and distance 130 give a percentage of 1.3 and a deviation of 0.3.
        // With a good cutoff of 0.1 and an ok cutoff of 0.35, the rating is 0.6.
        float rangeDifference = Mathf.Abs(percentage - 1.0f);
        if (rangeDifference <= _goodCutoff)
            _perfectionRating = 1.0f;
       else if (rangeDifference <= _okCutoff)
            _perfectionRating = 0.6f;
        else
            _perfectionRating = 0;
    }
}
