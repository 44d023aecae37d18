/*
 * Orbits a hotspot around the UI camera's centre about the screen-facing axis. The first move sets
 * a fixed or random starting angle, then each move turns it by _degreesPerSecond times frame time.
 * For example, 90 with a 0.02 s frame turns it 1.8 degrees.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Movers/Rotator")]
public class RotateHotspotMover : IHotspotMoveController {
	public bool _doRandomInitialRotation;
	public float _initialRotation;
	public float _degreesPerSecond;
	
	protected override void DoCopyInto( IHotspotMoveController other ){
		RotateHotspotMover otherMover = (RotateHotspotMover) other;
		if( otherMover != null ){
			otherMover._doRandomInitialRotation = _doRandomInitialRotation;
			otherMover._initialRotation = _initialRotation;
			otherMover._degreesPerSecond = _degreesPerSecond;
		}
	}

	protected override void DoInitialMove(){
		if( _doRandomInitialRotation ){
			_hotspot.gameObject.transform.RotateAround(UICamera.GetInstance().GetCenter(), Vector3.forward, Random.value * 360);
		}
		else {
			_hotspot.gameObject.transform.RotateAround(UICamera.GetInstance().GetCenter(), Vector3.forward, _initialRotation);
		}
	}

	protected override void DoMove(){
		_hotspot.gameObject.transform.RotateAround(UICamera.GetInstance().GetCenter(), Vector3.forward, _degreesPerSecond * Time.deltaTime);
	}
}
