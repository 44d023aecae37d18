/*
 * Completes a pinch hotspot when the pinch size from the gesture manager comes within a pixel
 * tolerance of a target size. It listens for "Pinch" gestures from DoInit and stops listening in
 * DoFinish. Each grow or shrink event stores the size and broadcasts it as a fraction of the
 * target. Once the size is close enough, it sends a stop event and finishes the container
 * successfully.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/Pinch")]
public class PinchHitController : IHotspotHitController, IGestureHandler {
	
    private float _size;
    public float _targetPixelSize;
    public float _pixelRangeForSuccess;

	public override int GetMaxFingers()
	{
		return 1;		
    }
	
	protected override void DoInit ()
	{
		_size = 0.0f;
		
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
		switch(e.GetEventType())
		{
            case GestureEventType.PinchGrow:
			    _size = (float)e.GetObject();
			    break;
		    case GestureEventType.PinchShrink:
			    _size = (float)e.GetObject();
			    break;
		    case GestureEventType.PinchEnded:
			    // Pinch end returns without broadcasting. Any unlisted event type falls through
			    // and rebroadcasts the last stored size.
			    return true;
		}
        
        // Send out event for size changes
        float percentage = _size / _targetPixelSize;
        GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
        combatEvent.Init(CombatEventType.GesturePerformed);
        combatEvent.SetObject(percentage);
        NotifyListeners(combatEvent, true);
        
        // Success
        float distance = Mathf.Abs(_size - _targetPixelSize);
        Debug.Log("Distance: " + distance);
        // Example: with a target of 200 and a range of 20, a size of 185 gives a distance of 15
        // and succeeds, while a size of 230 gives 30 and does not.
        if (distance <= _pixelRangeForSuccess)
        {
            Debug.Log("Distance within range! " + _pixelRangeForSuccess);
        
            // Successful collect hit, notify listeners
			GameCombatEvent combatEventEnd = CombatSystem.GetInstance().GetNextCombatEvent();
			combatEventEnd.Init(CombatEventType.GestureStopped);
			combatEventEnd.SetObject(percentage);
			NotifyListeners(combatEventEnd, true);
			_hotspotContainer.Finish(true);
        }
        return false;
	}
}
