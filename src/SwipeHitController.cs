/*
 * Turns one finger's drags into a swipe that destroys every hotspot its path crosses. A
 * touch-down, or the first drag after the container is filled, starts the swipe and records the
 * position. Each later drag converts the last and new positions to world space and samples the
 * segment every 0.1 world units against each active hotspot. It destroys any hotspot hit, using
 * the new position and the swipe direction, then stores the new position. While the container is
 * not filled, input is refused and the swipe resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/Swipe")]
public class SwipeHitController : IHotspotHitController
{
    public bool _multipleSwipesAllowed;
    public bool _ignoreTime;
    private Vector2 _lastPosition;
    private bool _swipeStarted;

    static float DISTANCE_PER_STEP = 0.1f; // in world units

	public override HitType GetHitType()
	{
		return HitType.Swipe;
	}
	
	protected override void DoInit ()
	{
		if (_ignoreTime)
		{
			_timeAllowedForAttack = -1f;
			SetupAllowedTime();
		}
	}
	
	protected override void DoSetupHitRenderer()
	{
		// The material name is the finger id plus one; for example, finger 0 gives "slash_1".
		_hitRenderer.ChangeMaterial("slash_" + String.Format("{0:0}", GetFingerId() + 1));
	}

	public override bool HandleTouchDown(GameInputEvent e)
	{
		if (!MatchesFingerId(e.GetFingerId()))
			return false;
		// Resetting here makes the next drag after the container fills start a fresh swipe rather
		// than join a stale one.
		if (!_hotspotContainer.WasFilled())
		{
			_swipeStarted = false;
			return false;
		}

        // User has initiated a fresh swipe
        StartHit(e);
        return true;
	}
    
    private void StartHit(GameInputEvent e)
    {
        _lastPosition = e.GetPosition();
        GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
        combatEvent.Init(CombatEventType.GestureStarted);
        combatEvent.SetObject(e.GetPosition());
        NotifyListeners(combatEvent, true);

        _swipeStarted = true;
    }

	public override bool HandleDrag(GameInputEvent e)
	{
		if (!MatchesFingerId(e.GetFingerId()))
			return false;
		if (!_hotspotContainer.WasFilled())
		{
			_swipeStarted = false;
			return false;
		}
        
        // The first drag with no started swipe only records a start point and tests no hits.
        if (!_swipeStarted)
        {
            StartHit(e);
            return true;
        }
		// Go through all hotspots and see if hit any
		Vector3 worldLastPosition = UICamera.GetInstance().ConvertToWorldPosition(new Vector3(_lastPosition.x, _lastPosition.y, 1.0f), 1.0f);
		Vector3 worldNewPosition = UICamera.GetInstance().ConvertToWorldPosition(new Vector3(e.GetPosition().x, e.GetPosition().y, 1.0f), 1.0f);
		GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
        combatEvent.Init(CombatEventType.GesturePerformed);
		combatEvent.SetObject(e.GetPosition());
        NotifyListeners(combatEvent, true);
		
		int numberHotspotsStillAlive = 0;
		// Would like to update combat system
		List<Hotspot> activeHotspots = GetHotspots();
		if (activeHotspots.Count > 0)
		{
			foreach (Hotspot hotspot in activeHotspots)
			{
				numberHotspotsStillAlive += 1;
                float distance = Vector3.Distance(worldLastPosition, worldNewPosition); ;
                Vector3 normalized = worldNewPosition - worldLastPosition;
                normalized.Normalize();

                // Example: a segment of 0.35 gives ceil(3.5)=4 samples at 0, 0.1, 0.2 and 0.3 from
                // the last position. A zero-length segment gives no samples at all.
                int numSteps = (int)Mathf.Ceil(distance / DISTANCE_PER_STEP);
                for( int i = 0; i < numSteps; ++i )
                {
                    Vector3 lineToTest = worldLastPosition + (normalized * (DISTANCE_PER_STEP * i));
                    // The IsDestroyed check stops later samples in the same segment from
                    // destroying a hotspot again.
                    if (!hotspot.IsDestroyed() && hotspot.DoesHitHotspot(lineToTest))
                    {
                        hotspot.DestroyHotspot(worldNewPosition, normalized);
                    }
                }
                
			}
		}
		
		// Save positional data
		_lastPosition = e.GetPosition();
		return true;
	}
} 
