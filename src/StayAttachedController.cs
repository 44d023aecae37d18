/*
 * Pins a hotspot to a world object by placing it at the object's world position on each move. Once
 * the object is gone, only this controller is removed.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Attached Movement")]
public class StayAttachedController : IHotspotMoveController {

	private GameObject _hsParent;

	public void SetHotspotAttachmentPoint( GameObject parentObject, Hotspot hotspot ){
		_hsParent = parentObject;
	}

	protected override void DoInitialMove () {
		DoMove();
	}

	protected override void DoMove () {
		if( _hsParent == null ){
			Destroy(this);
			return;
		}
		_hotspot.SetPositionByWorld( _hsParent.transform.position );
	}
}
