/*
 * Pulses a hotspot in and out along its line from screen centre. The first move records its
 * starting distance from (0.5, 0.5) and, optionally, a random phase. Each move advances the phase
 * and sets the distance to that start plus the absolute sine of the phase times _maxDistance.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Movers/Stretcher")]
public class StretchHotspotsMover : IHotspotMoveController {
	public bool _doRandomStartDistance;
	public float _speedPerSecond;
	public float _maxDistance;
	private float _currentDistance;
	
	private Vector2 _centerLocation;
	private float _moveFactor;
	private float _startingDistance;

	protected override void DoCopyInto( IHotspotMoveController other ){
		StretchHotspotsMover otherMover = (StretchHotspotsMover) other;
		if( otherMover != null ){
			otherMover._speedPerSecond = _speedPerSecond;
			otherMover._maxDistance = _maxDistance;
			otherMover._currentDistance = _currentDistance;
			otherMover._doRandomStartDistance = _doRandomStartDistance;
		}
	}

	protected override void DoInitialMove(){
		Vector2 cur = _hotspot.GetRelativeScreenPosition();
		_currentDistance = 0f;
		_moveFactor = 0f;
		if( _doRandomStartDistance ){
			_moveFactor = Random.value * 360f;
		}
		_centerLocation = new Vector2(0.5f, 0.5f);
		_startingDistance = (cur - _centerLocation).magnitude;
		DoMove();
	}

	protected override void DoMove () {
		_moveFactor += Time.deltaTime * _speedPerSecond;
		
		_moveFactor = _moveFactor % 360f;
		
		Vector2 cur = _hotspot.GetRelativeScreenPosition();
		Vector2 offset = cur - _centerLocation;
		
		// The absolute value gives two outward pulses per 360-degree cycle. Example: start 0.2 and
		// max 0.1 gives 0.3 at phase 90 and again at 270.
		float distance = Mathf.Sin( _moveFactor *Mathf.Deg2Rad) * _maxDistance;
		if( distance < 0f ){
			distance = Mathf.Abs( distance );
		}
		offset.Normalize();
		offset *= (_startingDistance + distance);
		
		_hotspot.SetRelativeScreenPosition( _centerLocation + offset);
	}
}
