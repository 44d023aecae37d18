/*
 * Keeps a hotspot on a swarm character's attach point; SetSwarmObject must run before the first
 * move. At the kill depth on z, the hotspot is disabled and deleted, the character killed and this
 * controller removed. A character already dead only has its hotspot deleted.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Swarm Attacher")]
public class SwarmAttacher : IHotspotMoveController {

	private SwarmCharacterController _swarmer;
	private Transform _attachPoint;

	public void SetSwarmObject(SwarmCharacterController swarmer, Transform attachPoint, Hotspot hotspot){
		_swarmer = swarmer;
		_attachPoint = attachPoint;
	}

	protected override void DoInitialMove () {
		DoMove();
	}
	
	protected override void DoMove () {
		if( _swarmer.gameObject.transform.position.z >= SwarmCharacterController.Z_PLANE_TO_KILL ){
			_hotspot.SetCanBeHit(false);
			_hotspot.DeleteHotspot();
			_swarmer.Kill();
			Destroy(this);
			return;
		}

		if( _swarmer.IsDead() ){
			_hotspot.DeleteHotspot();
			return;
		}
		_hotspot.SetPositionByWorld( _attachPoint.position );
	}
}
