/*
 * Orbits a hotspot's object about a given Transform in the screen plane. The first move turns it
 * to a fixed or random starting angle. Each later move turns it by _degreesPerSecond times frame
 * time. With no pivot set the object stays put, and DoCopyInto hands the same pivot Transform to
 * the other mover.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Movers/Pointator")]
public class PointRotatorMover : IHotspotMoveController {
	public bool _doRandomInitialRotation;
	public float _initialRotation;
	public Transform _pointToRotateAround;
	public float _degreesPerSecond;
	
	protected override void DoCopyInto( IHotspotMoveController other ){
		PointRotatorMover otherMover = (PointRotatorMover) other;
		if( otherMover != null ){
			otherMover._doRandomInitialRotation = _doRandomInitialRotation;
			otherMover._initialRotation = _initialRotation;
			otherMover._degreesPerSecond = _degreesPerSecond;
			otherMover._pointToRotateAround = _pointToRotateAround;
		}
	}
	
	protected override void DoInitialMove(){
		if( _pointToRotateAround != null ){
			if( _doRandomInitialRotation ){
				_hotspot.gameObject.transform.RotateAround(_pointToRotateAround.position, Vector3.forward, Random.value * 360);
			}
			else {
				_hotspot.gameObject.transform.RotateAround(_pointToRotateAround.position, Vector3.forward, _initialRotation);
			}
		}
	}
	
	protected override void DoMove(){

		if( _pointToRotateAround != null ){
			_hotspot.gameObject.transform.RotateAround(_pointToRotateAround.position, Vector3.forward, _degreesPerSecond * Time.deltaTime);
		}
	}
}
