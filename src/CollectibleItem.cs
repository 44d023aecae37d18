using UnityEngine;

[RequireComponent(typeof(ItemSounds))]
[AddComponentMenu("Items/Collectible")]
//----------------------------  Collectible item  ------------------------------
// Use this for storing more generic loot that has no other function than selling
//------------------------------------------------------------------------------
public class CollectibleItem : MonoBehaviour {

	public ItemType _collectibleType;
	public Texture _itemTexture;
	public int _quantity = 1;

}
