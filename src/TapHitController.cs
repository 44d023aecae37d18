/*
 * Destroys each active hotspot under a tap by this controller's finger once the container is
 * filled, after broadcasting the tap position to listeners. The previous tap position is kept only
 * to give the destroy call a direction from the last tap to this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/Tap")]
public class TapHitController : IHotspotHitController
{
	public bool _ignoreTime;
	private Vector2 _lastPosition;

	public override HitType GetHitType()
	{
		return HitType.Tap;
	}
	
	protected override void DoInit ()
	{
		if (_ignoreTime)
		{
			_timeAllowedForAttack = -1f;
			SetupAllowedTime();
		}
	}

	public override bool HandleTouch(GameInputEvent e)
	{
		if (!MatchesFingerId(e.GetFingerId()) || !_hotspotContainer.WasFilled()) 
			return false;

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
				// Before the first tap, _lastPosition is the zero vector, so the direction runs
				// from the world point of the screen origin. Two taps on the same point give a
				// zero direction, which SliceDestroyer replaces with a random one.
				Vector3 normalized = worldNewPosition - worldLastPosition;
				normalized.Normalize();

				// Only the tap point itself is tested, not the path between taps.
				if (!hotspot.IsDestroyed() && hotspot.DoesHitHotspot(worldNewPosition))
				{
					hotspot.DestroyHotspot(worldNewPosition, normalized);
				}
			}
		}
		
		// Save positional data
		_lastPosition = e.GetPosition();
		return true;
	}
}
