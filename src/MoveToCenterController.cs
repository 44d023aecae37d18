/*
 * Glides the hotspot toward screen centre, each move slerping by twice the frame time toward (0.5,
 * 0.5). Once within 0.01 of centre, it deletes the hotspot and destroys its object.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Move to Inventory")]
public class MoveToCenterController : IHotspotMoveController {

	private Vector3 centerPosition;

	protected override void DoInitialMove(){
		centerPosition = new Vector3(0.5f, 0.5f, 0 );
	}

	protected override void DoMove () {
		Vector2 curPosition = _hotspot.GetRelativeScreenPosition();
		Vector3 newPosition = Vector3.Slerp( new Vector3(curPosition.x,curPosition.y,0), centerPosition, Time.deltaTime * 2f );
		Vector2 finalPosition = new Vector2( newPosition.x, newPosition.y);
		_hotspot.SetRelativeScreenPosition( finalPosition );
		
		if( Vector2.Distance( finalPosition, centerPosition) <= 0.01f ){
			_hotspot.DeleteHotspot();
			Destroy(gameObject);
		}
	}
}
