/*
 * Swings a hotspot back and forth along one direction in relative screen space. The direction
 * comes from a fixed angle or a random point in the unit circle. Each move advances a phase in
 * degrees by speed times frame time. It then shifts the hotspot by the change in the sine of that
 * phase times _maxDistance.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Movers/Mover")]
public class MoveHotspotsMover : IHotspotMoveController {
	public bool _doGenerateRandomDirection = false;
	public float _speedPerSecond;
	public float _maxDistance;
	public float _moveAngleDegrees = 0f;

	private float _moveFactor;
	private Vector2 _moveDirection;
	private float _lastDistance;

	protected override void DoCopyInto( IHotspotMoveController other ){
		MoveHotspotsMover otherMover = (MoveHotspotsMover) other;
		if( otherMover != null ){
			otherMover._speedPerSecond = _speedPerSecond;
			otherMover._maxDistance = _maxDistance;
			otherMover._moveDirection = _moveDirection;
			otherMover._doGenerateRandomDirection = _doGenerateRandomDirection;
			otherMover._moveAngleDegrees = _moveAngleDegrees;
		}
	}

	protected override void DoInitialMove(){
		_moveFactor = 0f;
		_lastDistance = 0f;

		if( _doGenerateRandomDirection == true ){
			_moveDirection = Random.insideUnitCircle;
		}
		else{
			_moveDirection = new Vector2(Mathf.Cos( _moveAngleDegrees * Mathf.Deg2Rad), Mathf.Sin( _moveAngleDegrees * Mathf.Deg2Rad));
		}
		_moveDirection.Normalize();
	}

	protected override void DoMove () {
		_moveFactor += Time.deltaTime * _speedPerSecond;
		
		_moveFactor = _moveFactor % 360f;
		float distance = Mathf.Sin( _moveFactor *Mathf.Deg2Rad) * _maxDistance;
		Debug.Log("Distnace: " + distance + "  move factor: " + _moveFactor);
		// Only the change is applied, so the hotspot oscillates about its start. Example: phase 90
		// with _maxDistance 0.1 puts it 0.1 along the direction, and phase 270 puts it 0.1 behind.
		float distanceDif = distance - _lastDistance;
		_lastDistance = distance;
		Vector2 offset = _moveDirection * distanceDif;
		Vector2 cur = _hotspot.GetRelativeScreenPosition();
		_hotspot.SetRelativeScreenPosition( cur + offset);
	}
}
