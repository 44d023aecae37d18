/*
 * Flies a collected item's hotspot toward its inventory counter near the top of the screen. Each
 * move eases it by a frame-time fraction of the remaining way. On arrival it deletes the hotspot
 * and credits the item to the current player.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Move Controllers/Move to Inventory")]
[RequireComponent(typeof(CollectibleItem))]
public class MoveToInventoryController : IHotspotMoveController {
	
	private Vector3 inventoryPosition;
	private float _initialDistance;

	protected override void DoInitialMove(){
		CollectibleItem collectible = gameObject.GetComponent<CollectibleItem>();
		// Crystals head to x 0.765, and gold and any other type to x 0.605, both at y 0.9.
		switch( collectible._collectibleType ){
		case ItemType.Crystal:
			inventoryPosition = new Vector3(0.765f, 0.9f, 0 );
			break;
		case ItemType.Gold:
		default:
			inventoryPosition = new Vector3(0.605f, 0.9f, 0 );
			break;
		}
		Vector2 curPosition = _hotspot.GetRelativeScreenPosition();
		_initialDistance = Vector2.Distance( curPosition, inventoryPosition);
	}
	
	protected override void DoMove () {
		Vector2 curPosition = _hotspot.GetRelativeScreenPosition();
		Vector3 newPosition = Vector3.Slerp( new Vector3(curPosition.x,curPosition.y,0), inventoryPosition, Time.deltaTime * 2f );
		Vector2 finalPosition = new Vector2( newPosition.x, newPosition.y);
		_hotspot.SetRelativeScreenPosition( finalPosition );

		float interimDist = Vector2.Distance( finalPosition, inventoryPosition);
		// With no current player the hotspot is still deleted but nothing is credited.
		if( interimDist <= (0.02f) ){
			_hotspot.DeleteHotspot();
			PlayerData player = GameManager.GetCurrentPlayer();
			if( player != null ){
				player.AddCollectible( gameObject.GetComponent<CollectibleItem>() );
			}
		}
	}
}
