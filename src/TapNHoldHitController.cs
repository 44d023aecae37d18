/*
 * Turns holding a finger on hotspots into hits. Touch down starts a fresh hold and pauses a shared
 * timer. Each held frame tests every hotspot, charges its TimedDeletionController, raises gesture
 * events for listeners and destroys it once time runs out. Lifting, tapping or ending a drag sends
 * one stop event.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Hit Controllers/Tap n Hold")]
public class TapNHoldHitController : IHotspotHitController
{
	private Vector2 _lastPosition;
	/// <summary>
	/// Hotspots currently being held; the shared timer stays paused while any are.
	/// </summary>
	List<Hotspot> _heldHotspots = new List<Hotspot>();

	public override HitType GetHitType (){
		return HitType.TapNHold;
	}

	public override bool HandleTouchDown(GameInputEvent e){
		// Every handler ignores other fingers and returns false until the hotspot container has
		// been filled.
		if( !MatchesFingerId( e.GetFingerId() ) || !_hotspotContainer.WasFilled() ){
			return false;
		}

		_lastPosition = e.GetPosition();
		_heldHotspots.Clear();
		PauseTimer();
		return true;
	}

	public override bool HandleTouchHeld( GameInputEvent e){
		if( !MatchesFingerId( e.GetFingerId() ) || !_hotspotContainer.WasFilled() ){
			return false;
		}

		// _lastPosition is set only at touch down, so dir runs from the touch-down point to the
		// current one, in world space at depth 1.
		Vector3 lastPosition = UICamera.GetInstance().ConvertToWorldPosition( new Vector3(_lastPosition.x,_lastPosition.y,1f), 1f);
		Vector3 position = UICamera.GetInstance().ConvertToWorldPosition( new Vector3(e.GetPosition().x,e.GetPosition().y,1f), 1f);

		int numChecked = 0;
		List<Hotspot> hotspots = GetHotspots();
		if( hotspots.Count > 0 ){
		foreach( Hotspot hs in hotspots ){
			numChecked ++;
			
			Vector3 dir = position - lastPosition;
			dir.Normalize();
			
			TimedDeletionController timedDestruction = hs.GetComponent<TimedDeletionController>();
			if( !hs.IsDestroyed() && hs.DoesHitHotspot(position) ){

				// Bad hotspots are destroyed on contact without any charging.
				if( hs._level == HotspotLevel.Bad ){
					hs.DestroyHotspot(position, dir);
					continue;
				}

				// A full timer means an uncharged or fully recharged hotspot, so it counts as a
				// new hold and gets GestureStarted.
				if( timedDestruction != null && timedDestruction.GetTimeRemainingPercentage() >= 1.0f){
					_heldHotspots.Add(hs);
					GameCombatEvent startEvent = CombatSystem.GetInstance().GetNextCombatEvent();
					startEvent.Init(CombatEventType.GestureStarted);
					startEvent.SetSource( hs );
					startEvent.SetObject(e.GetPosition());
					NotifyListeners( startEvent, true );
				}

				// Each frame on the hotspot subtracts the frame time. At zero the hotspot is
				// destroyed; otherwise listeners get GesturePerformed. Example: a _timeToDestroy
				// of 1 needs about a second of holding.
				if( timedDestruction != null && timedDestruction.AddTime(Time.deltaTime) ){
					_heldHotspots.Remove(hs);
					hs.DestroyHotspot(position, dir);
				}
				else {
					GameCombatEvent performEvent = CombatSystem.GetInstance().GetNextCombatEvent();
					performEvent.Init(CombatEventType.GesturePerformed);
					performEvent.SetSource( hs );
					performEvent.SetObject(e.GetPosition());
					NotifyListeners( performEvent, true );
				}
			}
			else if( _heldHotspots.Remove(hs) ){
				GameCombatEvent performEvent = CombatSystem.GetInstance().GetNextCombatEvent();
				performEvent.Init(CombatEventType.GestureStopped);
				performEvent.SetSource( hs );
				performEvent.SetObject(0.0f);
				NotifyListeners( performEvent, true );
			}
		}
			// The timer stays paused while any hotspot is held. With no hotspots at all it is left
			// as it was.
			if( _heldHotspots.Count <= 0 ){
				UnpauseTimer();
			}
			else {
				PauseTimer();
			}
		}
		return true;
	}

	/// <summary>
	/// Shared by tap, touch end and drag end: one GestureStopped event without a source, then the
	/// held list is emptied and the timer resumes.
	/// </summary>
	private void StopTouch(GameInputEvent e){
		if( _heldHotspots.Count <= 0 ){
			return;
		}

		GameCombatEvent stopEvent = CombatSystem.GetInstance().GetNextCombatEvent();
		stopEvent.Init(CombatEventType.GestureStopped);
		stopEvent.SetObject(0.0f);
		NotifyListeners( stopEvent, true );
		
		_heldHotspots.Clear();
		UnpauseTimer();
	}

	public override bool HandleTouch( GameInputEvent e){
		if( !MatchesFingerId( e.GetFingerId() ) || !_hotspotContainer.WasFilled() ){
			return false;
		}
		StopTouch(e);
		return true;
	}

	public override bool HandleTouchEnd( GameInputEvent e){
		if( !MatchesFingerId( e.GetFingerId() ) || !_hotspotContainer.WasFilled() ){
			return false;
		}
		StopTouch(e);
		return true;
	}

	public override bool HandleEndDrag( GameInputEvent e){
		if( !MatchesFingerId( e.GetFingerId() ) || !_hotspotContainer.WasFilled() ){
			return false;
		}
		StopTouch(e);
		return true;
	}
}
