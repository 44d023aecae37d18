/*
 * Builds a sliding confirmation pane that offers to upgrade one store item into the item it
 * upgrades to, at a gold price plus two upgrade tokens. CreateUpgradeSlider stores the item before
 * initializing. InitializeElement then looks up the upgrade, works out the possibly discounted
 * gold cost, and builds the background, buttons, labels and icons as children of the slider.
 * Clicks and swipes arrive through HandleUIEvent and HandleGestureEvent. A confirmed, affordable
 * upgrade spends the currency, equips a copy of the upgrade, settles two-handed weapon and shield
 * conflicts, and closes the slider and its dialog; a shortfall instead opens a message box that
 * can lead to a currency conversion.
 */
using UnityEngine;

public class UpgradeSlider : SlidingPane, IGestureHandler, IUIHandler
{
	private ButtonUIElement _yesButton;
	private ButtonUIElement _noButton;
	private ButtonUIElement _cancelButton;
	private UI3DIcon _oldIcon;
	private UI3DIcon _newIcon;
	private UI3DIcon _arrowIcon;
	private UI3DIcon _goldIcon;
	private UI3DIcon _upgradeIcon;
	private UITextElement _upgradeToText;
	private UITextElement _nameText;
	private UITextElement _yesText;
	private UITextElement _noText;
	private UITextElement _dialogText;
	private UITextElement _goldCostText;
	private UITextElement _upgradeCostText;
	private UnlockableItem _item;
	private UnlockableItem _upgrade;
	/// <summary>
	/// Gold price actually charged, after any active sale. It is computed once at initialization
	/// and reused for the label, the affordability check, the deduction and the conversion amount.
	/// </summary>
	int goldCost;

	protected override void InitializeElement() {
		// Depends on _item already being set, which CreateUpgradeSlider does before calling
		// Initialize.
		_upgrade = ItemStoreDataBase.getInstance().getItem(_item._upgradesToName);
		goldCost = _upgrade._goldPrice;
		DateEvent upgradeSale = FutureEventsManager.GetInstance().GetActiveEvent(DateEventType.UpgradeSaleDay);
		if (upgradeSale) {
			// The event value is parsed with the invariant culture, so a decimal point is read the
			// same way whatever the device locale is.
			float discount = float.Parse(upgradeSale.GetValue(), System.Globalization.CultureInfo.InvariantCulture);		
			// The discounted price is rounded up, so a price of 150 with a multiplier of 0.75
			// gives 112.5, which becomes 113.
			goldCost = Mathf.CeilToInt(goldCost * discount);
		}
	
		UI3DIcon panel = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_slide");
		panel.SetPixelDimensions(1024, 1024);
		panel.SetRelativeScreenPosition(new Vector2(0.5f, 0.55f), 0.1f);
		panel.transform.parent = transform;
		
		CalculateContainerSettings();
		
		_cancelButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down", null);
		
		_cancelButton.SetPixelDimensions(128, 128);
		_cancelButton.SetRelativeScreenPosition(new Vector2(.3f, .88f), 0.09f);
		_cancelButton.AddListener(this);
		_cancelButton.transform.parent = transform;
		
		_yesButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_noButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_yesButton.SetPixelDimensions(256, 128);
		_noButton.SetPixelDimensions(256, 128);
		
		_yesButton.SetRelativeScreenPosition(new Vector2(.45f, .25f), 0.09f);
		_noButton.SetRelativeScreenPosition(new Vector2(.65f, .25f), 0.09f);
		_yesButton.AddListener(this);
		_noButton.AddListener(this);
		_yesButton.transform.parent = transform;
		_noButton.transform.parent = transform;
		
		_upgradeToText = UITextElement.CreateText("Upgrades To", "GRF", 42f);
		_nameText = UITextElement.CreateText(_upgrade.GetComponent<MountableData>()._itemName, "GRF", 72f);
		_yesText = UITextElement.CreateText("Yes", "GRF", 42f);
		_noText = UITextElement.CreateText("No", "GRF", 42f);
		_dialogText = UITextElement.CreateText("Would you like to upgrade?", "GRF", 42f);
		_upgradeToText.SetColor(Color.black);
		_nameText.SetColor(Color.black);
		_yesText.SetColor(Color.white);
		_noText.SetColor(Color.white);
		_dialogText.SetColor(Color.black);
		_upgradeToText.SetRelativeScreenPosition(new Vector2(.55f, .85f), 0.08f);
		_nameText.SetRelativeScreenPosition(new Vector2(.55f, .78f), 0.08f);
		_yesText.SetRelativeScreenPosition(new Vector2(.45f, .25f), 0.08f);
		_noText.SetRelativeScreenPosition(new Vector2(.65f, .25f), 0.08f);
		_dialogText.SetRelativeScreenPosition(new Vector2(.55f, .35f), 0.08f);
		
		// The labels are not hittable, so taps on the Yes and No text fall through to the buttons
		// placed at the same positions.
		_upgradeToText.SetCanBeHit(false);
		_nameText.SetCanBeHit(false);
		_yesText.SetCanBeHit(false);
		_noText.SetCanBeHit(false);
		_dialogText.SetCanBeHit(false);
		
		_upgradeToText.transform.parent = transform;
		_nameText.transform.parent = transform;
		_yesText.transform.parent = transform;
		_noText.transform.parent = transform;
		_dialogText.transform.parent = transform;
		
		// Shows the discounted goldCost rather than the upgrade's list price.
		_goldCostText = UITextElement.CreateText("" + goldCost, "GRF", 42f);
		// The fixed token cost shown here matches the two tokens deducted on purchase.
		_upgradeCostText = UITextElement.CreateText("2", "GRF", 42f);
		_goldCostText.SetColor(Color.black);
		_upgradeCostText.SetColor(Color.black);
		_goldCostText.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		_upgradeCostText.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		_goldCostText.SetRelativeScreenPosition(new Vector2(.44f, .42f), 0.08f);
		_upgradeCostText.SetRelativeScreenPosition(new Vector2(.68f, .42f), 0.08f);
		_goldCostText.transform.parent = transform;
		_upgradeCostText.transform.parent = transform;

		_oldIcon = UI3DIcon.Create3DIcon(_item.getIcon());
		_newIcon = UI3DIcon.Create3DIcon(_upgrade.getIcon());
		_arrowIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/UpgradeArrow");
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
		_upgradeIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/UpgradeTokenIcon");
		_oldIcon.SetPixelDimensions(256, 256);
		_newIcon.SetPixelDimensions(256, 256);
		_arrowIcon.SetPixelDimensions(128, 128);
		_goldIcon.SetPixelDimensions(128, 128);
		_upgradeIcon.SetPixelDimensions(128, 128);
		_oldIcon.SetRelativeScreenPosition(new Vector2(.4f, .6f), 0.09f);
		_newIcon.SetRelativeScreenPosition(new Vector2(.7f, .6f), 0.09f);
		_arrowIcon.SetRelativeScreenPosition(new Vector2(.55f, .6f), 0.09f);
		_goldIcon.SetRelativeScreenPosition(new Vector2(.4f, .45f), 0.09f);
		_upgradeIcon.SetRelativeScreenPosition(new Vector2(.65f, .45f), 0.09f);
		_oldIcon.transform.parent = transform;
		_newIcon.transform.parent = transform;
		_arrowIcon.transform.parent = transform;
		_goldIcon.transform.parent = transform;
		_upgradeIcon.transform.parent = transform;
		
		// Registers for swipes for the slider's lifetime; DoDestroy removes this listener.
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
		
		InitializeSlider(new Vector2(1.5f, .55f), new Vector2(.67f, .55f), 0.5f, 0, 0.10f, false);
	}

	public void Init() {
	}

	public override void DoDestroy() {
		// The listener is removed only while the gesture manager still exists.
		if (GestureManager.Exists()) {
			GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
		}
		base.DoDestroy();
	}
	
	/// <summary>
	/// If the abilities pane is showing, any gesture only closes that pane. Otherwise only a right
	/// swipe closes this slider. The event is always reported as handled.
	/// </summary>
	public bool HandleGestureEvent(GestureEvent e) {
		if (HomePanel.GetInstance()._abilitiesPane.IsShowing()) {
			HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
		}
		else {
			if (e.GetEventType() == GestureEventType.SwipeRight) {
				FinishSlide(true);
			}
		}
		return true;
	}

	public bool HandleUIEvent(UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked) {
			// A click first closes the abilities pane if it is open, then the click is still
			// handled below.
			if (HomePanel.GetInstance()._abilitiesPane.IsShowing()) {
				HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
			}
			// NO Answered
			if (e.GetSource() == _noButton || (e.GetSource() == _cancelButton && !IsSliding())) {
				ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage(_upgrade.name, _upgrade.GetComponent<MountableData>()._location.ToString());
				FinishSlide(true);
				Show();
			}
			// YES Answered
			else if (e.GetSource() == _yesButton) {
				// User has enough resources to upgrade
			   	if (GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) >= goldCost && GameManager.GetCurrentPlayer().GetItemCount(ItemType.Upgrade) > 1) {
					_item.isUpgraded = true;
					
					_upgrade.isUsable = true;
					_upgrade.isVisible = true;
					
					// Update values in slider
					Show();
					
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Gold, goldCost);
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Upgrade, 2);
					
					// Reports both the discounted price paid and the undiscounted list price.
					ReportingManager.GetInstance().SendItemPurchasedMessage(_upgrade.name, "SOFT", goldCost, _upgrade._goldPrice);
					
					// Armour and jewellery slots count as a non-weapon upgrade, and weapons and
					// shields as a weapon upgrade. Any other location records no stat.
					if (_item.GetComponent<MountableData>()._location == MountLocation.Feet || _item.GetComponent<MountableData>()._location == MountLocation.Hands ||
						_item.GetComponent<MountableData>()._location == MountLocation.Head || _item.GetComponent<MountableData>()._location == MountLocation.Legs ||
						_item.GetComponent<MountableData>()._location == MountLocation.Necklace || _item.GetComponent<MountableData>()._location == MountLocation.Rings ||
						_item.GetComponent<MountableData>()._location == MountLocation.Torso) {
						StatsTracker.GetInstance().upgradeItem(false);
					}
					else if (_item.GetComponent<MountableData>()._location == MountLocation.Weapons || _item.GetComponent<MountableData>()._location == MountLocation.Shields) {
						StatsTracker.GetInstance().upgradeItem(true);
					}
					
					_upgrade.isEquipped = true;
					// The player equips a clone, while the store entry only keeps the equipped
					// flag. EquipItem returns the item that was in that slot; its store entry is
					// looked up by name and unflagged, and the old instance is destroyed.
					GameObject upgradeCopy = (GameObject) Instantiate(_upgrade.gameObject);
					MountableData oldEquip = GameManager.GetCurrentPlayer().EquipItem(upgradeCopy.GetComponent<MountableData>());
					
					ItemStoreDataBase.getInstance().getItemByItemName(oldEquip.GetComponent<UnlockableItem>().name).isEquipped = false;
					
					// Update values in slider
					Show();
					
					Destroy(oldEquip.gameObject);
					WeaponData weapon = upgradeCopy.GetComponent<WeaponData>();
					
					// A two-handed upgrade also fills the shield slot with the empty-shield
					// placeholder, unflags the displaced shield's store entry, flags the
					// placeholder and destroys the old shield.
					if (weapon && weapon._isTwoHanded) {
						GameObject shieldObject = (GameObject) Instantiate(ItemStoreDataBase.getInstance().getItemByItemName("A1_EmptyShieldObject").gameObject);
						MountableData oldShield = GameManager.GetCurrentPlayer().EquipItem(shieldObject.GetComponent<MountableData>());
						ItemStoreDataBase.getInstance().getItemByItemName(oldShield.GetComponent<UnlockableItem>().name).isEquipped = false;
						ItemStoreDataBase.getInstance().getItemByItemName("A1_EmptyShieldObject").isEquipped = true;
						Destroy(oldShield.gameObject);
					}
					// Upgrading a shield while a two-handed weapon is equipped swaps the weapon
					// for the fist placeholder. The equipped weapon is only read when the location
					// is Shields, because && short-circuits.
					if (_item.GetComponent<MountableData>()._location == MountLocation.Shields && 
					    GameManager.GetCurrentPlayer().GetEquippedItem(MountLocation.Weapons).GetComponent<WeaponData>()._isTwoHanded) {
						GameObject weaponObject = (GameObject) Instantiate(ItemStoreDataBase.getInstance().getItemByItemName("A1_FistObject").gameObject);
						MountableData oldWeapon = GameManager.GetCurrentPlayer().EquipItem(weaponObject.GetComponent<MountableData>());
						
						ItemStoreDataBase.getInstance().getItemByItemName(oldWeapon.GetComponent<UnlockableItem>().name).isEquipped = false;
						ItemStoreDataBase.getInstance().getItemByItemName("A1_FistObject").isEquipped = true;
						Destroy(oldWeapon.gameObject);
					}
					// Closes this slider, then the EquipBuyDialog child of the slider's parent
					// that is named after the item plus " dialog".
					FinishSlide(true);
					
					Transform parent = transform.parent;
					if (parent != null) {// slider is child of dialog
						parent.FindChild(_item.name + " dialog").GetComponent<EquipBuyDialog>().FinishSlide(true);
					}
					else {// slider is standalone, shouldn't happen
						((EquipBuyDialog) FindObjectOfType(typeof(EquipBuyDialog))).FinishSlide(true);
					}
				} 
				else {
					// Gold is checked first, so when both gold and tokens are short, only the gold
					// prompt appears.
					if (GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) < goldCost) {
						MessageBox msb = MessageBox.CreateMessageBox("You don't have enough gold. Buy more?", "Yes", "No");
						msb.SetYesEnabled(true);
						msb.AddListener(this);
					}
					else if (GameManager.GetCurrentPlayer().GetItemCount(ItemType.Upgrade) <= 1) {
						MessageBox msb = MessageBox.CreateMessageBox("You don't have enough Upgrades. Buy more?", "Yes", "No");
						msb.SetYesEnabled(true);
						msb.AddListener(this);
					}
				}
			}
		}
		else if (e.GetEventType() == UIEventType.MessageBoxAnswered) {
			// The message box answer carries a bool, which is true for Yes.
			if ((bool) e.GetObject()) {
				// User wants more crystals
				if (GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) < goldCost) {
					CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToGold, goldCost - GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
				}
				else {
					// Requests only the missing tokens, so a player holding 1 token is asked to
					// convert 1.
					CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToUpgrade, 2 - GameManager.GetCurrentPlayer().GetItemCount(ItemType.Upgrade));
				}
			}
			else {
				// A No answer is reported as a declined conversion for whichever currency is still
				// short.
				if (GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) < goldCost) {
					ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage("Gold", "conversion");
				}
				else {
					ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage("Upgrade", "conversion");
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Names the new object after the item and sets _item before Initialize, which the cost and
	/// upgrade lookup need. It then starts the slide and shows the slider.
	/// </summary>
	public static UpgradeSlider CreateUpgradeSlider(UnlockableItem item) {
		GameObject obj = new GameObject(item.gameObject.name + " Upgrade Slider");
		UpgradeSlider slider = (UpgradeSlider) obj.AddComponent(typeof(UpgradeSlider));
		slider._item = item;
		slider.Initialize();
		slider.StartSlide(false);
		slider.Show();
		return slider;
	}
}
