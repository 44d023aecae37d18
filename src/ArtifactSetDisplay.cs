/*
 * Builds one row summarising an artifact set: the set name as a text button, one 128-pixel icon
 * per artifact laid out left to right, then gold, XP and item-reward icons with their amounts, and
 * a completion overlay on top of the rewards. CreateArtifactDisplay must assign the set and the
 * clickable flag before Initialize, because InitializeElement reads both. When the row was created
 * clickable, a click on the name opens the set popup and a click on a visible artifact icon opens
 * an item popup. Otherwise clicks do nothing, though HandleUIEvent still reports every event as
 * handled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactSetDisplay : UIContainer, IUIHandler {
	private ArtifactSet _artifactSet;
	private List<ButtonUIElement> _artifactIcons;
	private UI3DIcon _goldIcon;
	private UI3DIcon _XPIcon;
	private UI3DIcon _itemRewardIcon;
	private UI3DIcon _completeOverlay;
	private UITextButton _nameText;
	private UITextElement _goldRewardText;
	private UITextElement _xpRewardText;
	/// <summary>
	/// Assigned by the factory before Initialize; it sets the name's pressed colour and whether
	/// HandleUIEvent opens any popup.
	/// </summary>
	private bool _isClickable;

	protected override void InitializeElement() {

		_nameText = UITextButton.CreateTextButton(_artifactSet._setName, "GRF", 35f);

		_nameText.AddListener(this);
		_nameText.SetColor(Color.black);
		// A non-clickable row keeps the pressed colour black, so pressing the name shows no
		// change.
		if (_isClickable) {
			_nameText.SetDownColor(Color.blue);
		}else {
			_nameText.SetDownColor(Color.black);
		}
		_nameText.SetRelativeScreenPosition(new Vector2(0.21f, 0.5f),0.4f);
		_nameText.transform.parent = transform;
		_nameText.SetCustomRelativeCollisionBoundary(new Vector2(0.2f,0.1f),true);

		_artifactIcons = new List<ButtonUIElement>();
		int i = 0;
		foreach (UnlockableItem item in _artifactSet._artifacts) {
			ButtonUIElement element;
			// Hidden artifacts get a question-mark icon that cannot be hit, so only visible
			// artifacts can raise clicks that lead to the item popup.
			if (item.isVisible) {
				element = ButtonUIElement.CreateButton(item.getIcon().name,null,null);
				element.SetTexture(item.getIcon());
				element.SetCanBeHit(true);
			}else {
				element = ButtonUIElement.CreateButton("UITextures/TreasureHoard/QuestionMark",null,null);
				element.SetCanBeHit(false);
			}
			element.SetPixelDimensions(128,128);
			// Icons step 0.07 of screen width from 0.355; for example the third artifact (i = 2)
			// is centred at 0.355 + 0.14 = 0.495.
			element.SetRelativeScreenPosition(new Vector2(0.355f + 0.07f*i, 0.5f), 0.4f);
			element.transform.parent = transform;
			element.SetCustomRelativeCollisionBoundary(new Vector2(0.1f,0.1f),true);
			// HandleUIEvent casts e.GetObject() back to UnlockableItem, so each icon carries its
			// own item.
			element.SetDataToPassAlong(item);
			element.AddListener(this);
			_artifactIcons.Add(element);
			i++;
		}
		
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/TreasureHoardGold");
		_XPIcon = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/TreasureHoardXP");

		// The placeholder is a weapon or armor icon, chosen by the reward's MountableData type. It
		// is swapped for the real icon only once the reward is visible.
		if (_artifactSet._itemReward.GetComponent<MountableData>()._itemType == MountType.Weapon) {
			_itemRewardIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootWeapon");
		}else {
			_itemRewardIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootArmor");
		}

		if (_artifactSet._itemReward.isVisible) {
			_itemRewardIcon.SetTexture(_artifactSet._itemReward.getIcon());
		}

		_goldIcon.SetPixelDimensions(128f,128f);
		_XPIcon.SetPixelDimensions(128f,128f);
		_itemRewardIcon.SetPixelDimensions(128f,128f);
		
		_goldIcon.SetRelativeScreenPosition(new Vector2(0.73f,0.52f),0.4f);
		_XPIcon.SetRelativeScreenPosition(new Vector2(0.79f,0.52f),0.4f);
		_itemRewardIcon.SetRelativeScreenPosition(new Vector2(0.86f,0.5f),0.4f);		
		
		_goldIcon.transform.parent = transform;
		_XPIcon.transform.parent = transform;
		_itemRewardIcon.transform.parent = transform;

		// Concatenating with "" turns the integer reward into display text.
		_goldRewardText = UITextElement.CreateText("" + _artifactSet._goldReward, "GRF",30, -1);
		_xpRewardText = UITextElement.CreateText("" + _artifactSet._XPreward, "GRF",30, -1);
		_goldRewardText.SetRelativeScreenPosition(new Vector2(0.73f,0.47f),0.4f);
		_xpRewardText.SetRelativeScreenPosition(new Vector2(0.79f,0.47f),0.4f);

		_goldRewardText.transform.parent = transform;
		_xpRewardText.transform.parent = transform;

		// The overlay sits at the reward area's centre (x 0.79) at depth 0.3, in front of the
		// reward icons at 0.4.
		_completeOverlay = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/CompleteOverlay");
		_completeOverlay.SetPixelDimensions(512,128);
		_completeOverlay.SetRelativeScreenPosition(new Vector2(0.79f,0.5f),0.3f);
		_completeOverlay.transform.parent = transform;
		// Runs only after every child has been parented under this transform.
		CalculateContainerSettings();
	}

	/// <summary>
	/// The overlay is created with the rest of the row, and is hidden here whenever the set is not
	/// yet complete at show time.
	/// </summary>
	protected override void DoShow(){
		if (!_artifactSet.IsComplete()) {
			_completeOverlay.Hide();
		}
	}

	public void Init() {

	}

	public bool HandleUIEvent(UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked && _isClickable) {
			// The source is compared by reference with the name button. Any other click is treated
			// as coming from an artifact icon whose passed-along object is an UnlockableItem.
			if (e.GetSource() == (object)_nameText) {
				ArtifactSetPopup.CreateArtifactPopup(_artifactSet, false);					
			}else {
				NonFarmablePopup.CreatePopup((UnlockableItem)e.GetObject(), false).SetDisclaimerText(string.Empty);
			}
		}
		return true;
	}

	/// <summary>
	/// The display is shown as soon as it is built; callers such as the slide-in panel then
	/// reposition and reparent it.
	/// </summary>
	public static ArtifactSetDisplay CreateArtifactDisplay(ArtifactSet aSet, bool canClick) {
		GameObject newSetDisplay = new GameObject(aSet._setName+"Display");
		ArtifactSetDisplay displayContainer = newSetDisplay.AddComponent<ArtifactSetDisplay>();

		displayContainer._artifactSet = aSet;
		displayContainer._isClickable = canClick;
		displayContainer.Initialize();
		displayContainer.Show();

		return displayContainer;
	}
}
