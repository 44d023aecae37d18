/*
 * Each move checks whether the object's renderer is visible to no camera. If so, it deletes its
 * hotspot and destroys the whole object.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Delete Invisible")]
[RequireComponent(typeof(Hotspot))]
public class DeleteInvisibleController : IHotspotMoveController {
	protected override void DoMove(){

		if( !gameObject.renderer.isVisible ){
			Hotspot hs = gameObject.GetComponent<Hotspot>();
			hs.DeleteHotspot();
			Destroy(gameObject);
		}
	}
}
