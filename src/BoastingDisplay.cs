/*
 * Builds one selectable row of the boasting selection panel: title, flavor text, wager, boasting
 * icon, gold/XP/item loot icons with estimated rewards, a completion star and a highlight star.
 * CreateBoastingDisplay instantiates the prefab and initializes it. InitializeElement lays out the
 * child elements once, and InitializeWithBoasting then fills them from a Boasting, the maze level
 * and the quest's slot number. Results are cached in _completed and _hasItem so DoShow can decide
 * which optional icons appear. Highlight and Unhighlight flip _isHighlighted and refresh the
 * highlight star at once.
 */
using UnityEngine;

[AddComponentMenu("UI/Boasting Display")]
public class BoastingDisplay : UIContainer {

	/// <summary>
	/// The boasting last passed to InitializeWithBoasting; null until then, and returned as is by
	/// GetBoasting.
	/// </summary>
	private Boasting _boasting;
	private UITextElement _title;
	private UITextElement _description;
	private UI3DIcon _boastingIcon;
	
	private UI3DIcon _goldIcon;
	private UITextElement _goldText;
	
	private UI3DIcon _goldLootIcon;
	private UI3DIcon _xpIcon;
	private UI3DIcon _itemIcon;
	private UITextElement _goldReward;
	private UITextElement _xpReward;
	
	private UI3DIcon _completionIcon;
	
	/// <summary>
	/// _hasItem and _completed are set by InitializeWithBoasting and read only by DoShow, so the
	/// icons reflect the boasting as of the last initialization.
	/// </summary>
	private bool _hasItem;
	private bool _completed;
	
	/// <summary>
	/// Kept across DoShow calls; DoShow reapplies it through ShowHighlight rather than resetting
	/// it.
	/// </summary>
	private bool _isHighlighted;
	private UI3DIcon _highlight;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected override void InitializeElement() {
		
		// Flags start false, so a display shown before InitializeWithBoasting hides its item,
		// completion and highlight icons.
		_completed = false;
		_isHighlighted = false;
		_hasItem = false;
		
		// Text starts empty and textures are placeholders; InitializeWithBoasting replaces most of
		// them, while _goldLootIcon and _xpIcon keep the textures set here.
		_title = UITextElement.CreateText(string.Empty, "GRF", 42f, -1);
		_description = UITextElement.CreateText(string.Empty, "GRF", 30f, -1);
		_boastingIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingIcons/BoastingBountiful");

		_goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
		_goldText = UITextElement.CreateText(string.Empty, "GRF", 32f, -1);

		_goldLootIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootGold");
		_xpIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootXP");
		_itemIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootArmor");
		_goldReward = UITextElement.CreateText(string.Empty, "GRF", 28f, -1);
		_xpReward = UITextElement.CreateText(string.Empty, "GRF", 28f, -1);

		_completionIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingStar");
		
		_highlight = UI3DIcon.Create3DIcon("UITextures/Social/star");
		
		_boastingIcon.SetPixelDimensions(128f, 128f);
		_goldIcon.SetPixelDimensions(64f, 64f);
		_goldLootIcon.SetPixelDimensions(128f, 128f);
		_xpIcon.SetPixelDimensions(128f, 128f);
		_itemIcon.SetPixelDimensions(128f, 128f);
		_description.SetMaxCharactersPerLine(50);
		_completionIcon.SetPixelDimensions(64f, 64f);
		_highlight.SetPixelDimensions(128f, 128f);
		_highlight.SetCustomRelativeCollisionBoundary(new Vector2(0.7195f,0.1575f), true);
		
		_title.SetAlignment(TextAnchor.UpperLeft, TextAlignment.Left);
		_description.SetAlignment(TextAnchor.UpperLeft, TextAlignment.Left);
		_goldText.SetAlignment(TextAnchor.UpperLeft, TextAlignment.Left);
		
		
		_title.SetCanBeHit(false);
		_description.SetCanBeHit(false);
		_goldText.SetCanBeHit(false);
		_goldReward.SetCanBeHit(false);
		_xpReward.SetCanBeHit(false);
		
		_boastingIcon.SetCanBeHit(false);
		_goldIcon.SetCanBeHit(false);
		_goldLootIcon.SetCanBeHit(false);
		_xpIcon.SetCanBeHit(false);
		_itemIcon.SetCanBeHit(false);
		_completionIcon.SetCanBeHit(false);
		_highlight.SetCanBeHit(false);
		
		_boastingIcon.SetRelativeScreenPosition(new Vector2(0.02f,0.5f), 0.2f);
		
		_title.SetRelativeScreenPosition(new Vector2(0.08f,0.53f), 0.2f);
		_title.SetColor(Color.black);
		
		_goldText.SetRelativeScreenPosition(new Vector2(-0.11f,0.44f), 0.2f);
		_goldText.SetColor(Color.black);
		_goldIcon.SetRelativeScreenPosition(new Vector2(-0.13f,0.44f), 0.2f);
		
		_description.SetRelativeScreenPosition(new Vector2(0.08f,0.47f), 0.2f);
		_description.SetColor(Color.black);
		
		_completionIcon.SetRelativeScreenPosition(new Vector2(0.048f,0.46f), 0.1f);
		_highlight.SetRelativeScreenPosition(new Vector2(-0.11f,0.51f), 0.05f);
		
		_goldLootIcon.SetRelativeScreenPosition(new Vector2(0.555f,0.5f), 0.2f);
		_xpIcon.SetRelativeScreenPosition(new Vector2(0.62f,0.5f), 0.2f);
		_itemIcon.SetRelativeScreenPosition(new Vector2(0.685f,0.5f), 0.2f);
		
		_goldReward.SetRelativeScreenPosition(new Vector2(0.555f,0.45f), 0.2f);
		_goldReward.SetColor(Color.black);
		_xpReward.SetRelativeScreenPosition(new Vector2(0.62f,0.45f), 0.2f);
		_xpReward.SetColor(Color.black);
		
		// All twelve elements are parented to this object before CalculateContainerSettings runs
		// as the last step.
		_title.gameObject.transform.parent = this.transform;
		_goldText.gameObject.transform.parent = this.transform;
		_goldReward.gameObject.transform.parent = this.transform;
		_xpReward.gameObject.transform.parent = this.transform;
		_description.gameObject.transform.parent = this.transform;
		_boastingIcon.gameObject.transform.parent = this.transform;
		_goldIcon.gameObject.transform.parent = this.transform;
		_goldLootIcon.gameObject.transform.parent = this.transform;
		_xpIcon.gameObject.transform.parent = this.transform;
		_itemIcon.gameObject.transform.parent = this.transform;
		_completionIcon.gameObject.transform.parent = this.transform;
		_highlight.gameObject.transform.parent = this.transform;
		
		
		CalculateContainerSettings();
	}
	
	/// <summary>
	/// Dereferences the elements created in InitializeElement, so that must have run first.
	/// boastingNum selects the gold scaling below; values other than 1 to 3 leave the gold reward
	/// text unchanged.
	/// </summary>
	public void InitializeWithBoasting(Boasting boasting, MazeLevel level, int boastingNum) {
		_boasting = boasting;
		
		_boastingIcon.SetTexture(BoastingSetup.GetBoastingIcon(boasting._boastingType));
		_title.SetText(BoastingSetup.GetBoastingName(boasting));
		
		_description.SetText(boasting._flavorText);
		
		_hasItem = _boasting._itemReward != null;
		if(_hasItem) {
			// The item's MountableData type picks a generic loot texture; a type outside these
			// four keeps the previous texture, which is LootArmor on a fresh display.
			MountableData mount = _boasting._itemReward.GetComponent<MountableData>();
			if(mount._itemType == MountType.Armor) {
				_itemIcon.SetTexture("UITextures/BoastingSelectPanel/LootArmor");
			} else if(mount._itemType == MountType.Weapon) {
				_itemIcon.SetTexture("UITextures/BoastingSelectPanel/LootWeapon");
			} else if(mount._itemType == MountType.Equipment) {
				_itemIcon.SetTexture("UITextures/BoastingSelectPanel/LootItem");
			} else if(mount._itemType == MountType.AvatarElement) {
				_itemIcon.SetTexture("UITextures/BoastingSelectPanel/LootCustomization");
			}
			// If the item store marks the reward as usable, the item's own icon replaces the
			// generic texture chosen above.
			if(ItemStoreDataBase.getInstance().getItem(_boasting._itemReward.name).isUsable) {
				_itemIcon.SetTexture(_boasting._itemReward.getIcon());
			}
		}
		
		_goldText.SetText("" + boasting._wagerAmount);
		
		int levelReq = level._mazeLevel;
		int playerLvl = GameManager.GetCurrentPlayer().GetLevel();
		// 40 * levelReq / 5 is integer arithmetic and truncates before the float ratio applies;
		// the ratio shrinks as the player's level rises. Example: levelReq 5 and player level 5
		// give 40 * (20^2.5 / 20^2.5) + 1 = 41.
		int xpReward = (int)(40 * levelReq/5 * (Mathf.Pow(2*levelReq + 10, 2.5f)/Mathf.Pow(playerLvl + levelReq + 10, 2.5f)) + 1);
		_xpReward.SetText("" + xpReward);

		// Integer division runs left to right: a budget of 1200 gives 1200 / 4 = 300, then 300 / 3
		// = 100.
		int tempGold = level._mazeGoldBudget / 4/3; //The actual gold reward is the maze gold budget split between the three quests.
		
		// With tempGold 100, slot 1 shows 75, slot 2 shows 100 and slot 3 shows 125; FloorToInt
		// drops fractions, so tempGold 10 gives 8, 10 and 12.
		switch(boastingNum) { //Change the reward depending on the difficulty of the quest
		case 1:
			_goldReward.SetText("" + (tempGold - Mathf.FloorToInt(tempGold * 0.25f)));
			break;
		case 2:
			_goldReward.SetText("" + (tempGold));
			break;
		case 3:
			_goldReward.SetText("" + (tempGold + Mathf.FloorToInt(tempGold * 0.25f)));
			break;
		}
		
		_completed = boasting._hasBeenCompleted;
	}
	
	/// <summary>
	/// Toggles only the optional icons from the cached flags, and reapplies the highlight so an
	/// earlier Highlight call survives a show.
	/// </summary>
	protected override void DoShow() {
		if(_completed) {
			_completionIcon.Show();
		} else {
			_completionIcon.Hide();
		}
		
		if(_hasItem) {
			_itemIcon.Show();
		} else {
			_itemIcon.Hide();
		}
		
		ShowHighlight();
	}
	
	/// <summary>
	/// Instantiates the UI/BoastingDisplay prefab, takes its component and calls Initialize before
	/// returning it; the caller still has to call InitializeWithBoasting.
	/// </summary>
	public static BoastingDisplay CreateBoastingDisplay() {
		GameObject obj = (GameObject)(Instantiate (AssetLoader.Load("UI/BoastingDisplay", typeof(GameObject))));
		BoastingDisplay d = obj.GetComponent<BoastingDisplay>();
		d.Initialize();
		return d;
	}
	
	private void ShowHighlight() {
		if(_isHighlighted) {
			_highlight.Show();
		} else {
			_highlight.Hide();
		}
	}
	
	/// <summary>
	/// Highlight and Unhighlight store the state and update the star immediately instead of waiting
	/// for the next DoShow.
	/// </summary>
	public void Highlight() {
		_isHighlighted = true;
		ShowHighlight();
	}
	
	public void Unhighlight() {
		_isHighlighted = false;
		ShowHighlight();
	}
	
	public bool IsHighlighted() {
		return _isHighlighted;
	}
	
	public Boasting GetBoasting() {
		return _boasting;
	}
}
