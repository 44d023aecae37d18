/*
 * Keeps a hotspot over a world object as seen by the cutscene camera. Each move converts the
 * object's position through the UI camera into screen space. SetHotspotAttachmentPoint must run
 * before the first move.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Boss Item Attacher")]
public class BossItemAttacher : IHotspotMoveController {
	private GameObject _hsParent;
	
	private Camera _camToUse;
	
	public void SetHotspotAttachmentPoint( GameObject parentObject, Hotspot hotspot ){
		_hsParent = parentObject;
	}
	
	protected override void DoInitialMove () {
		GameObject go = GameObject.FindWithTag("CutsceneCamera");
		_camToUse = go.GetComponent<Camera>();
		DoMove();
	}
	
	protected override void DoMove () {
		// A missing parent removes only this controller, leaving the hotspot where it last was.
		if( _hsParent == null ){
			Destroy(this);
			return;
		}
		
		Vector3 hsPos = UICamera.GetInstance().ConvertFromGameToUIScreen( _camToUse, 
		                                                            _hsParent.gameObject.transform.position, 1f );
		
		_hotspot.SetScreenPosition( new Vector2( hsPos.x, hsPos.y ));
	}
}
