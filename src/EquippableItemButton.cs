/*
 * A store grid tile for one item: a button carrying the item as its passed-along data, with the
 * item icon, a locked overlay, gold and crystal badges and an equipped badge layered over it.
 * CreateButton builds the tile and attaches the listener, and DoShow hides the overlays that don't
 * fit the item's current state.
 */
using UnityEngine;

public class EquippableItemButton : UIContainer {

	private ButtonUIElement _button;
	private UI3DIcon _lockedOverlay, _icon, _goldIcon, _crystalIcon, _equippedIcon;
	
	private UnlockableItem _item;
	
	public EquippableItemButton()
		:base() {}
	
	protected void InitializeWithItem(UnlockableItem item) {
		Initialize();
		_item = item;
		// Random.Range with equal integer bounds returns that bound, so r is always 1 and every
		// tile uses the button_1 textures.
		int r = Random.Range(1,1);
		_button = ButtonUIElement.CreateButton(
			"UITextures/Customization_UI/UI/buttons/button_" + r + "_up",
			"UITextures/Customization_UI/UI/buttons/button_" + r + "_down", null);
		// Passing the item along lets one shared listener tell which tile was clicked.
		_button.SetDataToPassAlong(_item);
		_button.SetCustomRelativeCollisionBoundary(new Vector2(0.13f, 0.17f), true);
		_lockedOverlay = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/buttons/button_" + r + "_overlay");
		_lockedOverlay.SetCanBeHit(false);
		_icon = UI3DIcon.Create3DIcon(_item.getIcon());
		_icon.SetCanBeHit(false);
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/buttons/button_loot");
		_crystalIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/buttons/button_crystals");
		_equippedIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/buttons/button_equip");
		_goldIcon.SetCanBeHit(false);
		_crystalIcon.SetCanBeHit(false);
		_equippedIcon.SetCanBeHit(false);
		
		_button.SetPixelDimensions(256,256);
		_lockedOverlay.SetPixelDimensions(256,256);
		_icon.SetPixelDimensions(180,180);
		_goldIcon.SetPixelDimensions(80,80);
		_crystalIcon.SetPixelDimensions(90,90);
		_equippedIcon.SetPixelDimensions(256,256);
		
		_button.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.5f);
		_lockedOverlay.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.3f);
		_icon.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.4f);
		_goldIcon.SetRelativeScreenPosition(new Vector2(0.54f, 0.45f), 0.2f);
		_crystalIcon.SetRelativeScreenPosition(new Vector2(0.53f, 0.46f), 0.2f);
		_equippedIcon.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.45f);
		
		_button.transform.parent = transform;
		_lockedOverlay.transform.parent = transform;
		_icon.transform.parent = transform;
		_goldIcon.transform.parent = transform;
		_crystalIcon.transform.parent = transform;
		_equippedIcon.transform.parent = transform;
		
		CalculateContainerSettings();
	}
	
	protected override void DoShow() {
		// An upgraded item is swapped for the item named by _upgradesToName, so the tile shows and
		// passes along the upgrade, and the state checks below test that item instead.
		if(_item.isUpgraded) {
			_item = ItemStoreDataBase.getInstance().getItem(_item._upgradesToName);
			_icon.SetTexture(_item.getIcon());
			_button.SetDataToPassAlong(_item);
		}
		// Locked tiles keep the overlay, with the crystal badge if not visible or the gold badge
		// if visible but unusable; usable tiles drop the overlay and both badges, keeping the
		// equipped badge only when equipped.
		if(!_item.isVisible) {
			_equippedIcon.Hide();
			_goldIcon.Hide();
		} else if(!_item.isUsable) {
			_crystalIcon.Hide();
			_equippedIcon.Hide();
		} else {
			_lockedOverlay.Hide();
			_crystalIcon.Hide();
			_goldIcon.Hide();
			if(!_item.isEquipped) {
				_equippedIcon.Hide();
			}
		}
	}
	
	public void addListner(IUIHandler listner) {
		_button.AddListener(listner);
	}
	
	public void setCanHit(bool hit) {
		_button.SetCanBeHit(hit);
	}
	
	/// <summary>
	/// Hides every overlay and badge, leaving just the button and the item icon.
	/// </summary>
	public void hideStoreAssets() {
		_lockedOverlay.Hide();
		_crystalIcon.Hide();
		_goldIcon.Hide();
		_equippedIcon.Hide();
	}
	
	public static EquippableItemButton CreateButton(UnlockableItem item, IUIHandler listner) {
		GameObject g = new GameObject(item.gameObject.name + " button");
		EquippableItemButton ei = (EquippableItemButton) g.AddComponent(typeof(EquippableItemButton));
		ei.InitializeWithItem(item);
		ei._button.AddListener(listner);
		return ei;
	}
}
