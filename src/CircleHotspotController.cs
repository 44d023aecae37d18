/*
 * Moves the object in a circle: each move steps an angle by one degree and translates by its
 * cosine and sine over 25, so the relative steps trace one loop every 360 moves.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Circle Movement")]
public class CircleHotspotController : IHotspotMoveController {
	static float ROTATION_SPEED = 1f;
	static float ROTATION_SCALER = 25f;
	private float CurrentRotation;

	protected override void DoInitialMove() {
		CurrentRotation = 0.0f;
	}
	
	protected override void DoMove () {
		CurrentRotation += ROTATION_SPEED;
		CurrentRotation = CurrentRotation % 360f;
		
		gameObject.transform.Translate( Mathf.Cos(CurrentRotation *Mathf.Deg2Rad) / ROTATION_SCALER , 
		                                Mathf.Sin(CurrentRotation *Mathf.Deg2Rad)/ ROTATION_SCALER, 
		                                0);
	}
}
