/*
 * Shows a popup for an artifact set, with the title, flavor text, a "Plunders" heading, gold and
 * XP amounts with icons, the item-reward icon and an OK button. The factory stores the set and the
 * completed flag before Initialize, since InitializeElement reads both to choose the title text
 * and whether to reveal the reward icon. Pressing OK on a completed popup calls FinishSet on the
 * set, then the popup destroys itself. The display row always opens it with completed false, so
 * FinishSet runs only for callers that pass true.
 */
using UnityEngine;

public class ArtifactSetPopup : UIContainer, IUIHandler {
	
	private ArtifactSet _artifactSet;
	/// <summary>
	/// When true, the title gains " Completed", the reward icon is revealed, and OK finishes the
	/// set.
	/// </summary>
	private bool _completed;

	private UI3DIcon _goldIcon;
	private UI3DIcon _XPIcon;
	private UI3DIcon _itemRewardIcon;

	private UITextElement _title;
	private UITextElement _flavorText;
	private UITextElement _plunders;
	private UITextElement _goldAmount;
	private UITextElement _xpAmount;
	private ButtonUIElement _okButton;
	
	
	protected override void InitializeElement() {
		UI3DIcon popupBackground = UI3DIcon.Create3DIcon("UITextures/FindItem/FindItemPopup");
		// The background fills the UIManager's expected screen size at depth 1, behind every other
		// element placed at 0.5.
		popupBackground.SetPixelDimensions(UIManager.EXPECTED_WIDTH, UIManager.EXPECTED_HEIGHT);
		popupBackground.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 1f);
		popupBackground.transform.parent = transform;

		_title = UITextElement.CreateText(_artifactSet._setName, "GRF",72, -1);
		if (_completed) {
			_title.SetText(_artifactSet._setName + " Completed");
		}
		_flavorText = UITextElement.CreateText(_artifactSet._flavorText, "GRF",40, -1);
		_plunders = UITextElement.CreateText("Plunders", "GRF",62, -1);
		_goldAmount = UITextElement.CreateText("" + _artifactSet._goldReward, "GRF",52,-1);
		_xpAmount = UITextElement.CreateText("" + _artifactSet._XPreward, "GRF",52,-1);

		_title.SetRelativeScreenPosition(new Vector2(0.5f, 0.78f),0.5f);
		_flavorText.SetRelativeScreenPosition(new Vector2(0.5f, 0.71f),0.5f);
		_plunders.SetRelativeScreenPosition(new Vector2(0.5f, 0.53f),0.5f);
		_goldAmount.SetRelativeScreenPosition(new Vector2(0.3f, 0.34f),0.5f);
		_xpAmount.SetRelativeScreenPosition(new Vector2(0.5f, 0.34f),0.5f);

		// Wraps the flavor text at 60 characters per line.
		_flavorText.SetMaxCharactersPerLine(60);

		_title.SetColor(Color.black);
		_flavorText.SetColor(Color.black);
		_plunders.SetColor(Color.black);
		_goldAmount.SetColor(Color.black);
		_xpAmount.SetColor(Color.black);
		
		_title.transform.parent = transform;
		_flavorText.transform.parent = transform;
		_plunders.transform.parent = transform;
		_goldAmount.transform.parent = transform;
		_xpAmount.transform.parent = transform;

		_XPIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/XPSummary");
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/GoldSummary");

		if (_artifactSet._itemReward.GetComponent<MountableData>()._itemType == MountType.Weapon) {
			_itemRewardIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootWeapon");
		}else {
			_itemRewardIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootArmor");
		}
		// Unlike the display row, a completed popup shows the real reward icon even when the
		// reward is not yet visible.
		if (_artifactSet._itemReward.isVisible || _completed) {
			_itemRewardIcon.SetTexture(_artifactSet._itemReward.getIcon());
		}
		
		_XPIcon.SetPixelDimensions(256f,256f);
		_goldIcon.SetPixelDimensions(256f,256f);
		_itemRewardIcon.SetPixelDimensions(256f,256f);

		_XPIcon.SetRelativeScreenPosition(new Vector2(0.5f,0.44f),0.5f);
		_goldIcon.SetRelativeScreenPosition(new Vector2(0.3f,0.45f),0.5f);
		_itemRewardIcon.SetRelativeScreenPosition(new Vector2(0.7f,0.42f),0.5f);

		_XPIcon.transform.parent = transform;
		_goldIcon.transform.parent = transform;
		_itemRewardIcon.transform.parent = transform;

		_okButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_okButton.AddListener(this);
		_okButton.SetPixelDimensions(256,128);
		_okButton.SetRelativeScreenPosition(new Vector2(0.5f,0.26f),0.5f);
		_okButton.SetLabel("OK", "GRF", 62,Color.white);
		_okButton.transform.parent = transform;

	}
	
	public void Init() {
		
	}
	
	public bool HandleUIEvent(UIEvent e) {
		// Only OK clicks act; the source is compared by reference, so other events are ignored but
		// still reported as handled.
		if (e.GetEventType() == UIEventType.ButtonClicked && e.GetSource() == (object)_okButton) {
			if (_completed) {
				// FinishSet runs before DestroyElement, while this popup still holds the set.
				_artifactSet.FinishSet();
			}
			DestroyElement();
		}
		return true;
	}

	public static ArtifactSetPopup CreateArtifactPopup(ArtifactSet aSet, bool completed) {
		GameObject newSetPopup = new GameObject(aSet._setName+"popup");
		ArtifactSetPopup popupContainer = newSetPopup.AddComponent<ArtifactSetPopup>();
		
		popupContainer._artifactSet = aSet;
		popupContainer._completed = completed;
		// Set, along with the other fields, before Initialize and Show run.
		popupContainer._shouldPopup = true;
		popupContainer.Initialize();
		popupContainer.Show();
		
		return popupContainer;
	}
}
