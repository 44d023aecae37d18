/*
 * A sliding panel that shows one store item and lets the player buy, equip or upgrade it.
 * CreateEquipBuyDialog stores the item before Initialize, because InitializeElement reads it to
 * compute sale-adjusted gold and crystal costs and to build the icons, labels and buttons. DoShow
 * picks which labels, price and currency icon appear from the item's isVisible, isUsable and
 * isEquipped flags, and HandleUIEvent acts on clicks using those same flags and costs. While an
 * upgrade slider is open, Update keeps this panel's visibility in step with it, and a right swipe
 * closes the panel only when no live slider exists.
 */
using UnityEngine;
using System.Globalization;

public class EquipBuyDialog : SlidingPane, IGestureHandler, IUIHandler {

	private ButtonUIElement _equipButton, _upgradeButton, _cancelButton;
	private UI3DIcon _icon, _goldIcon, _crystalIcon;
	
	private UITextElement _equipText, _upgradeText, _buyNowText, _repairText,
	_name, _flavorText, _teirText, _goldPriceText, _crystalPriceText;
	
	/// <summary>
	/// The item on display, set by CreateEquipBuyDialog and read by InitializeElement, DoShow and
	/// the click handler.
	/// </summary>
	private UnlockableItem _item;
	/// <summary>
	/// Set only when the upgrade button is clicked and null until then; Update and
	/// HandleGestureEvent treat a destroyed slider the same as none.
	/// </summary>
	private UpgradeSlider _activeSlider;
	
	/// <summary>
	/// Costs after any sale discount; the item's own _goldPrice and _crystalPrice stay unchanged
	/// and are reported alongside these on purchase.
	/// </summary>
	private int goldCost, crystalCost;
	
	public EquipBuyDialog()
		:base(){}
	
	protected override void InitializeElement() {
		goldCost = _item._goldPrice;
		crystalCost = _item._crystalPrice;
		// A category sale takes precedence: the all-items sale is checked only when no
		// category-sale event is active, so an item outside the active category gets no discount
		// even while an all-items sale also runs.
		DateEvent activeEvent = FutureEventsManager.GetInstance().GetActiveEvent(DateEventType.CategorySaleDay);
		if(activeEvent) {
			bool itemInSaleCategory = false;
			MountLocation targetLocation = _item.GetComponent<MountableData>()._location;
			// GetValue names the sale category, and each case maps it to one or more mount
			// locations; a name with no case leaves the item undiscounted.
			switch(activeEvent.GetValue()) {
			case "Jewelry":
				if(targetLocation == MountLocation.Necklace || targetLocation == MountLocation.Rings) {
					itemInSaleCategory = true;
				}
				break;
			case "Helmets":
				if(targetLocation == MountLocation.Head) {
					itemInSaleCategory = true;
				}
				break;
			case "Customizations":
				if(targetLocation == MountLocation.EyeBrows || targetLocation == MountLocation.Eyes || targetLocation == MountLocation.Mouth) {
					itemInSaleCategory = true;
				}
				break;
			case "Shields":
				if(targetLocation == MountLocation.Shields) {
					itemInSaleCategory = true;
				}
				break;
			case "Torsos":
				if(targetLocation == MountLocation.Torso) {
					itemInSaleCategory = true;
				}
				break;
			case "Weapons":
				if(targetLocation == MountLocation.Weapons) {
					itemInSaleCategory = true;
				}
				break;
			case "Gloves":
				if(targetLocation == MountLocation.Hands) {
					itemInSaleCategory = true;
				}
				break;
			case "Shoes":
				if(targetLocation == MountLocation.Feet) {
					itemInSaleCategory = true;
				}
				break;
			case "Pants":
				if(targetLocation == MountLocation.Legs) {
					itemInSaleCategory = true;
				}
				break;
			}
			if(itemInSaleCategory) {
				// GetValue2 holds the price multiplier, parsed with invariant culture so a dot
				// decimal reads the same in any device locale; rounding up means, for example, 150
				// gold at 0.75 gives 112.5 and is charged as 113.
				float discount = float.Parse(activeEvent.GetValue2(), CultureInfo.InvariantCulture);
				goldCost = Mathf.CeilToInt(goldCost * discount);
				crystalCost = Mathf.CeilToInt(crystalCost * discount);
			}
		} else {
			activeEvent = FutureEventsManager.GetInstance().GetActiveEvent(DateEventType.AllItemsSaleDay);
			if(activeEvent) {
				// Same multiplier and rounding as the category sale, applied to the item whatever
				// its location.
				float discount = float.Parse(activeEvent.GetValue2(), CultureInfo.InvariantCulture);
				goldCost = Mathf.CeilToInt(goldCost * discount);
				crystalCost = Mathf.CeilToInt(crystalCost * discount);
			}
		}// else do nothing.
		// bg
		UI3DIcon bg = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_slide");
		bg.SetPixelDimensions(1024, 1024);
		bg.SetRelativeScreenPosition(new Vector2(0.5f, 0.55f), 0.6f);
		bg.transform.parent = transform;

		CalculateContainerSettings();

		// things
		_cancelButton = ButtonUIElement.CreateButton(
			"UITextures/LandmarkPanel/X_button",
			"UITextures/LandmarkPanel/X_button_down", null);
		_cancelButton.SetPixelDimensions(128,128);
		_cancelButton.SetRelativeScreenPosition(new Vector2(0.3f, 0.88f), 0.3f);
		_cancelButton.AddListener(this);
		_cancelButton.transform.parent = transform;
		
		// Registers for swipe gestures; DoDestroy removes this registration.
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
		
		_icon = UI3DIcon.Create3DIcon(_item.getIcon());
		_icon.SetPixelDimensions(256,256);
		_icon.SetRelativeScreenPosition(new Vector2(0.4f, 0.65f), 0.4f);
		_icon.transform.parent = transform;
		
		// The equip button doubles as the buy button; DoShow decides which of the equip, buy-now
		// and repair labels placed on it stays visible.
		_equipButton = ButtonUIElement.CreateButton(
			"buttons/button_red_smaller_up",
			"buttons/button_red_smaller_down", null);
		_upgradeButton = ButtonUIElement.CreateButton(
			"buttons/button_red_smaller_up",
			"buttons/button_red_smaller_down", null);
		
		_equipButton.SetPixelDimensions(256,128);
		_upgradeButton.SetPixelDimensions(256,128);
		
		_equipButton.SetRelativeScreenPosition(new Vector2(0.45f, 0.25f), 0.4f);
		_upgradeButton.SetRelativeScreenPosition(new Vector2(0.65f, 0.25f), 0.4f);
		
		_equipButton.AddListener(this);
		_upgradeButton.AddListener(this);
		_equipButton.transform.parent = transform;
		_upgradeButton.transform.parent = transform;
		
		//texts
		// name
		_name = UITextElement.CreateText(_item.GetComponent<MountableData>()._itemName, "GRF", 72);
		_flavorText = UITextElement.CreateText(_item.GetComponent<MountableData>()._flavorText, "GRF", 40);
		_flavorText.SetMaxCharactersPerLine(40);
		_name.SetColor(Color.black);
		_flavorText.SetColor(Color.black);
		_name.SetRelativeScreenPosition(new Vector2(0.57f, 0.84f), 0.4f);
		_flavorText.SetRelativeScreenPosition(new Vector2(0.57f, 0.43f), 0.4f);
		_name.transform.parent = transform;
		_flavorText.transform.parent = transform;
		// buttons
		_equipText = UITextElement.CreateText("Equip!", "GRF", 42);
		_upgradeText = UITextElement.CreateText("Upgrade!", "GRF", 42);
		_buyNowText = UITextElement.CreateText("Buy Now!", "GRF", 42);
		_repairText = UITextElement.CreateText("Repair!", "GRF", 42);
		
		_equipText.SetColor(Color.white);
		_upgradeText.SetColor(Color.white);
		_buyNowText.SetColor(Color.white);
		_repairText.SetColor(Color.white);
		
		// The equip, buy-now and repair labels share the equip button's position, and the upgrade
		// label sits on the upgrade button.
		_equipText.SetRelativeScreenPosition(new Vector2(0.45f, 0.25f), 0.3f);
		_upgradeText.SetRelativeScreenPosition(new Vector2(0.65f, 0.25f), 0.3f);
		_buyNowText.SetRelativeScreenPosition(new Vector2(0.45f, 0.25f), 0.3f);
		_repairText.SetRelativeScreenPosition(new Vector2(0.45f, 0.25f), 0.3f);
		
		// Labels lie on top of the buttons, so they are made unhittable to leave the click to the
		// button beneath.
		_equipText.SetCanBeHit(false);
		_upgradeText.SetCanBeHit(false);
		_buyNowText.SetCanBeHit(false);
		_repairText.SetCanBeHit(false);
		
		_equipText.transform.parent = transform;
		_upgradeText.transform.parent = transform;
		_buyNowText.transform.parent = transform;
		_repairText.transform.parent = transform;
		
		// tier
		_teirText = UITextElement.CreateText(_item.GetComponent<MountableData>()._teirText, "GRF", 42);
		// gold / crystal cost
		_goldPriceText = UITextElement.CreateText(""+goldCost, "GRF", 42);
		_crystalPriceText = UITextElement.CreateText(""+crystalCost, "GRF", 42);
		
		_teirText.SetColor(Color.black);
		_goldPriceText.SetColor(Color.black);
		_crystalPriceText.SetColor(Color.black);

		_teirText.SetRelativeScreenPosition(new Vector2(0.4f, 0.525f), 0.3f);
		// Both prices and both currency icons share one spot; DoShow shows at most one of each
		// pair.
		_goldPriceText.SetRelativeScreenPosition(new Vector2(0.63f, 0.22f), 0.3f);
		_crystalPriceText.SetRelativeScreenPosition(new Vector2(0.63f, 0.22f), 0.3f);
		
		_goldPriceText.SetAlignment(TextAnchor.LowerLeft, TextAlignment.Left);
		_crystalPriceText.SetAlignment(TextAnchor.LowerLeft, TextAlignment.Left);
		
		_teirText.transform.parent = transform;
		_goldPriceText.transform.parent = transform;
		_crystalPriceText.transform.parent = transform;
		
		// currency icons
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
		_crystalIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/CrystalIcon");
		
		_goldIcon.SetPixelDimensions(128,128);
		_crystalIcon.SetPixelDimensions(128,128);
		
		_goldIcon.SetRelativeScreenPosition(new Vector2(0.59f, 0.25f), 0.3f);
		_crystalIcon.SetRelativeScreenPosition(new Vector2(0.59f, 0.25f), 0.3f);
		
		_goldIcon.transform.parent = transform;
		_crystalIcon.transform.parent = transform;
		
		// weapon type.
		if(_item.GetComponent<MountableData>()._itemType == MountType.Weapon) {
			WeaponData wd = _item.GetComponent<WeaponData>();
			CharacterClass type = wd.GetCharacterClass();
			UITextElement typeText = UITextElement.CreateText("Type", "GRF", 42);
			typeText.SetColor(Color.black);
			typeText.SetRelativeScreenPosition(new Vector2(0.75f, 0.525f), 0.3f);
			typeText.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Right);
			typeText.transform.parent = transform;
			UI3DIcon type1Icon = UI3DIcon.Create3DIcon("UITextures/CircleOfWeapons/" + wd.GetCharacterClass().ToString());
			type1Icon.SetPixelDimensions(60,60);
			type1Icon.SetRelativeScreenPosition(new Vector2(0.78f, 0.525f), 0.3f);
			type1Icon.transform.parent = transform;
			UI3DIcon type2Icon = UI3DIcon.Create3DIcon("UITextures/CircleOfWeapons/" + wd.GetCharacterClass().ToString());
			type2Icon.SetPixelDimensions(60,60);
			type2Icon.SetRelativeScreenPosition(new Vector2(0.66f, 0.525f), 0.3f);
			type2Icon.transform.parent = transform;
			// Single-class weapons hide the second icon; dual classes retexture both icons to
			// their two component classes, and MageSpear also moves the second icon slightly
			// right. Classes without a case keep both icons as created.
			switch(type) {
				case CharacterClass.Sword:
					typeText.SetText("Slice");
					type2Icon.SetCanBeShown(false);
					break;
				case CharacterClass.Spear:
					typeText.SetText("Tap");
					type2Icon.SetCanBeShown(false);
					break;
				case CharacterClass.Mage:
					typeText.SetText("Charge");
					type2Icon.SetCanBeShown(false);
					break;
				case CharacterClass.SpearSword:
					typeText.SetText("Tap      /Slice");
					type1Icon.SetTexture("UITextures/CircleOfWeapons/Sword");
					type2Icon.SetTexture("UITextures/CircleOfWeapons/Spear");
					break;
				case CharacterClass.MageSword:
					typeText.SetText("Charge      /Slice");
					type1Icon.SetTexture("UITextures/CircleOfWeapons/Sword");
					type2Icon.SetTexture("UITextures/CircleOfWeapons/Mage");
					break;
				case CharacterClass.MageSpear:
					typeText.SetText("Charge      /Tap");
					type2Icon.SetRelativeScreenPosition(new Vector2(.67f,.525f), 0.3f);
					type1Icon.SetTexture("UITextures/CircleOfWeapons/Spear");
					type2Icon.SetTexture("UITextures/CircleOfWeapons/Mage");
					break;
			}
		}
		
		// stats
		VerticalScroll statScroller = VerticalScroll.CreateScroller(0.01f, 0.3f, true);
		statScroller.transform.parent = transform;
		// Each stat string becomes one left-aligned black line in the vertical scroller.
		foreach(string s in _item.GetComponent<MountableData>()._stats) {
			UITextElement stat = UITextElement.CreateText(s, "GRF", 42);
			stat.SetAlignment(TextAnchor.LowerLeft, TextAlignment.Left);
			stat.SetColor(Color.black);
			statScroller.AddElement(stat);
		}
		statScroller.SetRelativeScreenPosition(new Vector2(0.5f, 0.7f), 0.1f);
		
		// set up slider.
		InitializeSlider(
			new Vector2(1.5f, 0.55f),
			new Vector2(0.67f, 0.55f),
			0.5f, 0f, 0.6f, false);
	}
	
	public override void DoDestroy() {
		// Exists is checked first so teardown does not go through GetInstance when no gesture
		// manager is present.
		if(GestureManager.Exists()) {
			GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
		}
		base.DoDestroy();
	}
	
	protected override void DoShow() {
		// Three states: an item not yet visible is offered for crystals under the Buy Now label, a
		// visible but unusable item is offered for gold under the Repair label, and a usable item
		// shows Equip, plus Upgrade only when _upgradesToName is non-empty. Purchases call Show
		// again so the panel reflects the new flags.
		if(!_item.isVisible) {
			_equipText.Hide();
			_upgradeText.Hide();
			_upgradeButton.Hide();
			_upgradeButton.SetCanBeHit(false);
			_repairText.Hide();
			
			_goldPriceText.Hide();
			_crystalPriceText.Show();
			_goldIcon.Hide();
			_crystalIcon.Show();
		} else if(!_item.isUsable) {
			_equipText.Hide();
			_upgradeText.Hide();
			_upgradeButton.Hide();
			_upgradeButton.SetCanBeHit(false);
			_buyNowText.Hide();
			
			_crystalPriceText.Hide();
			_goldPriceText.Show();
			_goldIcon.Show();
			_crystalIcon.Hide();
		} else {
			_repairText.Hide();
			_buyNowText.Hide();
			_goldPriceText.Hide();
			_crystalPriceText.Hide();
			_goldIcon.Hide();
			_crystalIcon.Hide();
			_upgradeButton.SetCanBeHit(true);
			if(_item._upgradesToName.Equals(string.Empty)) {
				_upgradeText.Hide();
				_upgradeButton.Hide();
				_upgradeButton.SetCanBeHit(false);
			}
			// Only the label changes for an equipped item; the equip click then matches no branch,
			// since it requires isEquipped to be false.
			if(_item.isEquipped) {
				_equipText.SetText("Equipped!");
			}
		}
	}
	
	public void Init() {
	}
	
	void Update() {
		base.Update();
		// Keeps the panel in step with an open upgrade slider: while the slider is not sliding the
		// panel hides, and it shows again once the slider slides.
		if(_activeSlider == null) return;
		// UnityEngine.Object.Equals reports a destroyed object as equal to null, so this catches a
		// slider that was destroyed but never cleared.
		if(_activeSlider.Equals(null)) return;
		if(!_activeSlider.IsSliding() && IsShowing()) {
			Hide();
		} else if(_activeSlider.IsSliding() && !IsShowing()) {
			Show();
		}
	}
	
	public bool HandleGestureEvent(GestureEvent e) {
		// An open abilities pane takes priority and the swipe only closes it. Otherwise a right
		// swipe closes this panel, but only when no upgrade slider is alive. The event is always
		// reported as handled.
		if(HomePanel.GetInstance()._abilitiesPane.IsShowing()) {
			HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
		} else if(e.GetEventType() == GestureEventType.SwipeRight && _activeSlider == null) {	// swipeRight
			FinishSlide(true);
		} else if(e.GetEventType() == GestureEventType.SwipeRight && _activeSlider.Equals(null)) {
			FinishSlide(true);
		}
		return true;
	}
	
	public bool HandleUIEvent (UIEvent e) {
		if( e.GetEventType() == UIEventType.ButtonClicked) {
			// Any button click also closes an open abilities pane before acting.
			if(HomePanel.GetInstance()._abilitiesPane.IsShowing()) {
				HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
			}
			if(e.GetSource() == _cancelButton) {
				// Closing counts as a declined purchase only while the item is not usable, that
				// is, while it was on offer.
				if(!_item.isUsable) {
					ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage(_item.name, _item.GetComponent<MountableData>()._location.ToString());
				}
				FinishSlide(true);
			}
			if(e.GetSource() == _equipButton) {
				// Equip branch: EquipItem takes a fresh copy of the item and returns the piece it
				// displaced, whose store entry is marked unequipped and whose object is destroyed.
				if(_item.isUsable && !_item.isUpgraded && !_item.isEquipped) {
					_item.isEquipped = true;
					GameObject tempEquippingItem = (GameObject) Instantiate(_item.gameObject);
					MountableData md = GameManager.GetCurrentPlayer().EquipItem(tempEquippingItem.GetComponent<MountableData>());
					ItemStoreDataBase.getInstance().getItemByItemName(md.GetComponent<UnlockableItem>().name).isEquipped = false;
					Destroy(md.gameObject);
					WeaponData wd = tempEquippingItem.GetComponent<WeaponData>();
					// A two-handed weapon also equips A1_EmptyShieldObject, so whatever it
					// displaces is unequipped and destroyed the same way.
					if(wd && wd._isTwoHanded) {
						GameObject g = (GameObject) Instantiate(ItemStoreDataBase.getInstance().getItemByItemName("A1_EmptyShieldObject").gameObject);
						MountableData gmd = GameManager.GetCurrentPlayer().EquipItem(g.GetComponent<MountableData>());
						ItemStoreDataBase.getInstance().getItemByItemName(gmd.GetComponent<UnlockableItem>().name).isEquipped = false;
						ItemStoreDataBase.getInstance().getItemByItemName("A1_EmptyShieldObject").isEquipped = true;
						Destroy(gmd.gameObject);
					}
					// Equipping a shield while the equipped weapon is two-handed also equips
					// A1_FistObject, and whatever that displaces is unequipped and destroyed the
					// same way.
					if(_item.GetComponent<MountableData>()._location == MountLocation.Shields && GameManager.GetCurrentPlayer().GetEquippedItem(MountLocation.Weapons).GetComponent<WeaponData>()._isTwoHanded) {
						GameObject g = (GameObject) Instantiate(ItemStoreDataBase.getInstance().getItemByItemName("A1_FistObject").gameObject);
						MountableData gmd = GameManager.GetCurrentPlayer().EquipItem(g.GetComponent<MountableData>());
						ItemStoreDataBase.getInstance().getItemByItemName(gmd.GetComponent<UnlockableItem>().name).isEquipped = false;
						ItemStoreDataBase.getInstance().getItemByItemName("A1_FistObject").isEquipped = true;
						Destroy(gmd.gameObject);
					}
					FinishSlide(true);
				} else if (_item.isVisible && !_item.isUsable) {
					// HERE, we're unlocking it. check gold balance.
					if(GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) >= goldCost) {
						GameManager.GetCurrentPlayer().DecrementItem(ItemType.Gold, goldCost);
						ItemStoreDataBase.getInstance().getItemByItemName(_item.name).isUsable = true;
						Show();
						ReportingManager.GetInstance().SendItemPurchasedMessage(_item.name, "SOFT", goldCost, _item._goldPrice);
					} else {
						// On a short balance the Yes/No box calls back into HandleUIEvent as
						// MessageBoxAnswered.
						MessageBox box = MessageBox.CreateMessageBox(
							"You don't have enough gold. Buy more?",
							"Yes", "No");
						box.SetYesEnabled(true);
						box.AddListener(this);
					}
				} else if (!_item.isVisible) {
					// HERE: checking crystal balance
					if(GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal) >= crystalCost) {
						GameManager.GetCurrentPlayer().DecrementItem(ItemType.Crystal, crystalCost);
						ItemStoreDataBase.getInstance().getItemByItemName(_item.name).isUsable = true;
						ItemStoreDataBase.getInstance().getItemByItemName(_item.name).isVisible = true;
						Show();
						if(_item.GetComponent<MountableData>()._location == MountLocation.Feet ||
							_item.GetComponent<MountableData>()._location == MountLocation.Hands ||
							_item.GetComponent<MountableData>()._location == MountLocation.Head ||
							_item.GetComponent<MountableData>()._location == MountLocation.Legs ||
							_item.GetComponent<MountableData>()._location == MountLocation.Necklace ||
							_item.GetComponent<MountableData>()._location == MountLocation.Rings ||
							_item.GetComponent<MountableData>()._location == MountLocation.Torso) {
							StatsTracker.GetInstance().foundArmor();
						} else if(_item.GetComponent<MountableData>()._location == MountLocation.Weapons ||
							_item.GetComponent<MountableData>()._location == MountLocation.Shields) {
							StatsTracker.GetInstance().foundWeapon();
						}
						ReportingManager.GetInstance().SendItemPurchasedMessage(_item.name, "HARD", crystalCost, _item._crystalPrice);
					} else {
						MessageBox box = MessageBox.CreateMessageBox(
							"You don't have enough crystals. Buy more?",
							"Yes", "No");
						box.SetYesEnabled(true);
						box.AddListener(this);
					}
				}
			} else if(e.GetSource() == _upgradeButton) {
				// The slider is parented to this panel's parent rather than to the panel, and the
				// cancel button is hidden while it is open; Update then drives this panel's
				// visibility from the slider.
				_activeSlider = UpgradeSlider.CreateUpgradeSlider(_item);
				_activeSlider.SetRelativeScreenPosition(new Vector2(1.5f, 0.55f), 0.1f);
				_activeSlider.transform.parent = transform.parent;
				_cancelButton.Hide();
			}
		} else if(e.GetEventType() == UIEventType.MessageBoxAnswered) {
			// GetObject carries the Yes/No answer. isVisible still tells which currency was short,
			// since a failed purchase leaves the flags unchanged.
			if((bool) e.GetObject()) {
				if(_item.isVisible) {
					// Converts exactly the shortfall: a cost of 113 with 40 gold on hand asks for
					// 73.
					CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToGold, goldCost - GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
				} else {
					BuyCrystalsPanel.CreateCrystalPanel();
				}
			} else {
				if(_item.isVisible) {
					ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage("Gold", "conversion");
				} else {
					ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage("Crystal", "conversion");
				}
			}
		}
		return true;
	}
	
	public static EquipBuyDialog CreateEquipBuyDialog(UnlockableItem item) {
		// _item must be assigned before Initialize, because InitializeElement reads it;
		// StartSlide(false) and Show then begin the slide and display the panel.
		GameObject g = new GameObject(item.gameObject.name + " dialog");
		EquipBuyDialog panel = (EquipBuyDialog) g.AddComponent(typeof(EquipBuyDialog));
		panel._item = item;
		panel.Initialize();
		panel.StartSlide(false);
		panel.Show();
		return panel;
	}
}
