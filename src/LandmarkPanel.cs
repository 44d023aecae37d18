/*
 * Shows one landmark's details and a horizontally scrolling row of level tiles, and routes level
 * selection. LaunchLandmark fills the header, rebuilds the scroller with one tile per level sorted
 * by order number, and maps each tile's button to its level in _levelButtons. Arrow buttons and
 * swipe gestures change _itemOffset, and ConstrainCurrent clamps it, updates the arrows and slides
 * the scroller. Clicking an enterable level stores a MazeInfo on the GameManager, opens a
 * BoastingsPanel and hides this panel until that panel reports it is closing. Clicking a locked
 * level shows a message box whose answer comes back through HandleUIEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LandmarkPanel : UIContainer, IGestureHandler, IUIHandler {
	/// <summary>
	/// Recreated on each LaunchLandmark; its x position tracks _itemOffset.
	/// </summary>
	private HorizontalScroll _buttonContainer;
	private ButtonUIElement _returnButton;
	private UITextElement _title;
	private UITextElement _description;
	private UITextElement _completion;
	private UI3DIcon _landmarkIcon;
	private ButtonUIElement _leaderboardButton;

	private Region _region;
	private Landmark _landmark;

	/// <summary>
	/// How many tile widths the row is scrolled, zero or negative: 0 shows the first tiles, and -1
	/// moves one tile left.
	/// </summary>
	private Int32 _itemOffset;
	/// <summary>
	/// Keyed by each tile's inner ButtonUIElement so a click from the scroller can be matched to
	/// its level.
	/// </summary>
	private Dictionary<ButtonUIElement, MazeLevel> _levelButtons;
	private List<MazeLevel> _levels;
    /// <summary>
    /// The level last clicked; MessageBoxAnswered reads its condition, so it must stay set between
    /// the click and the answer.
    /// </summary>
    private MazeLevel level;
	
	private ButtonUIElement _arrowLeft;
	private ButtonUIElement _arrowRight;
	
	private BoastingsPanel _boastingPanel;

    private class LevelSorter : IComparer<MazeLevel>
    {
        /// <summary>
        /// Ascending by _orderNumber; equal numbers compare as 0, so List.Sort leaves their
        /// relative order unspecified.
        /// </summary>
        public int Compare(MazeLevel a, MazeLevel b)
        {
            if (a._orderNumber > b._orderNumber) return 1;
            if (a._orderNumber < b._orderNumber) return -1;
            return 0;
        }
    }

	public static LandmarkPanel CreateInstance() {
		var gameobject = (GameObject)Instantiate(AssetLoader.Load("UI/LandmarkPanel", typeof(GameObject)));
		var levelpanel = gameobject.GetComponent<LandmarkPanel>();
		levelpanel.Initialize();
		return levelpanel;
	}

	public void Init() {
	}

	protected override void InitializeElement() {
		_shouldPopup = true;
		ResetData();

		_itemOffset = 0;
		_levels = null;

		SetupUI();

		// Subscribed here and removed in DoDestroy.
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
	}

	public override void DoDestroy() {
		// The Exists check avoids calling GetInstance during teardown when no manager is present.
		if ( GestureManager.Exists() ) 
		{
			GestureManager.GetInstance().RemoveGestureListener("Swipe",this);
		}
		
		base.DoDestroy();
	}

	private void ResetData() {
		_region = null;
		_landmark = null;
		_levels = null;
	}

	/// <summary>
	/// Clamps _itemOffset to the range -(Count-3)..0 so three tiles stay in view: with 5 levels the
	/// range is -2..0, and with 3 or fewer it is always 0. It then places the scroller at x = 0.24
	/// + 0.25 * offset, so -2 gives -0.26.
	/// </summary>
	private void ConstrainCurrent() {
		if (_itemOffset > 0) {
			_itemOffset = 0;
		} else if (_levels.Count <= 3) {
			_itemOffset = 0;
		} else if (_itemOffset < -1 * (_levels.Count - 3)) {
			_itemOffset = -1 * (_levels.Count - 3);
		}

		CheckArrows();
		
		_buttonContainer.SetRelativeScreenPosition(new Vector2(0.24f + (0.25f * _itemOffset), 0.5f), GetLevel() + 0.1f);
	}
	
	/// <summary>
	/// The left arrow shows once scrolled (offset below 0). The right arrow shows while tiles
	/// remain beyond the third slot: with 5 levels it shows at offsets 0 and -1 and hides at -2.
	/// </summary>
	private void CheckArrows()
	{
		if (_itemOffset < 0) {
			_arrowLeft.Show();
		} else {
			_arrowLeft.Hide();
		}
		if (_itemOffset + (_levels.Count - 3) > 0) {
			_arrowRight.Show();
		}else{
			_arrowRight.Hide();
		}
	}

	/// <summary>
	/// Builds the fixed parts once; LaunchLandmark adds the level tiles later.
	/// </summary>
	private void SetupUI() {
		var item = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkPanelBackground");
		item.SetToFullScreen(1.0f, true, false);
		_arrowLeft = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowLeft",
		                                          "UITextures/LandmarkPanel/PanelArrowLeftPush", null);
		_arrowLeft.SetPixelDimensions(128, 128);
		_arrowLeft.SetRelativeScreenPosition(new Vector2(0.1f, 0.475f), 0.05f);
		_arrowLeft.AddListener(this);
		
		_arrowRight = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowRight",
		                                          	 "UITextures/LandmarkPanel/PanelArrowRightPush", null);
		_arrowRight.SetPixelDimensions(128, 128);
		_arrowRight.SetRelativeScreenPosition(new Vector2(0.9f, 0.475f), 0.05f);
		_arrowRight.AddListener(this);
		
		// Both arrows get identical GrowIconEffect settings.
		var growRight = _arrowRight.gameObject.AddComponent<GrowIconEffect>();
		var growLeft = _arrowLeft.gameObject.AddComponent<GrowIconEffect>();
		growRight._growRate = 0.5f;
		growRight._maxSize = 0.3f;
		growLeft._growRate = 0.5f;
		growLeft._maxSize = 0.3f;

		_landmarkIcon = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkPanelButton");
		_landmarkIcon.SetPixelDimensions(140, 140);
		_landmarkIcon.SetRelativeScreenPosition(new Vector2(0.12f, 0.77f), 0.5f);

		if (_levelButtons != null) {
			_levelButtons.Clear();
		}
		_levelButtons = new Dictionary<ButtonUIElement, MazeLevel>();

		_returnButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button",
		                                             "UITextures/LandmarkPanel/X_button_down", null);
		_returnButton.AddListener(this);
		_returnButton.SetPixelDimensions(128, 128);
		_returnButton.SetRelativeScreenPosition(new Vector2(0.95f, 0.85f), 0.5f);

		_title = UITextElement.CreateText(string.Empty, "GRF", 64, -1);
		_title.SetAlignment(TextAnchor.LowerLeft, TextAlignment.Left);
		_title.SetRelativeScreenPosition(new Vector2(0.17f, 0.76f), 0.5f);

		_description = UITextElement.CreateText(string.Empty, "GRF", 42, -1);
		_description.SetAlignment(TextAnchor.LowerLeft, TextAlignment.Left);
		_description.SetRelativeScreenPosition(new Vector2(0.08f, 0.67f), 0.5f);

		var completionicon = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/CompletionIcon");
		completionicon.SetPixelDimensions(128, 128);
		completionicon.SetRelativeScreenPosition(new Vector2(0.46f, 0.25f), 0.5f);

		_completion = UITextElement.CreateText(string.Empty, "GRF", 64, -1);
		_completion.SetRelativeScreenPosition(new Vector2((0.545f), 0.25f), 0.5f);

		_title.SetColor(Color.black);
		_description.SetColor(Color.black);
		_completion.SetColor(Color.black);
		item.gameObject.transform.parent = this.transform;
		_returnButton.gameObject.transform.parent = this.transform;
		_title.gameObject.transform.parent = this.transform;
		_description.gameObject.transform.parent = this.transform;
		_completion.gameObject.transform.parent = this.transform;
		completionicon.gameObject.transform.parent = this.transform;
		_landmarkIcon.gameObject.transform.parent = this.transform;
		_arrowLeft.gameObject.transform.parent = this.transform;
		_arrowRight.gameObject.transform.parent = this.transform;
	}

	protected void CreateLevelButton(MazeLevel level) {
		var button = LandmarkLevelButton.CreateLevelButton();
		var disableRange = button.gameObject.AddComponent<DisableInRange>();
		// Rect(x, y, width, height): the two ranges cover x from -0.1 to 0.1 and from 0.9 to 1.4
		// at full height, the bands around the arrows at 0.1 and 0.9.
		disableRange.AddRange(new Rect(-0.1f, 0, 0.2f, 1));
		disableRange.AddRange(new Rect(0.9f, 0, 0.5f, 1));
		// The panel, not the tile, listens to the tile's main button; the else branch of
		// HandleUIEvent resolves it through _levelButtons.
		button.GetButton().AddListener(this);

		button.InitializeWithLevel(_region, _landmark, level);
		button.SetRelativeScreenPosition(Vector2.zero, 0.0f);

		_buttonContainer.AddElement(button);
		button.SetTransparency(0.0f);

		// Each call creates a new button, so this key never repeats and Add does not throw.
		_levelButtons.Add(button.GetButton(), level);
	}

	public void LaunchLandmark(Region region, Landmark landmark) {
		_landmark = landmark;
		_region = region;

		_levels = landmark.GetLevels();
		_title.SetText(landmark._landmarkName);
		_description.SetText(landmark._landmarkDescription);
		_landmarkIcon.SetTexture(landmark._landmarkIcon);


		if (_levels == null) {
			Debug.Log("NO LEVELS");
		}

		// Any previous scroller and its tiles are destroyed before a new one is built, and
		// _levelButtons is cleared to match.
		if (_buttonContainer != null) {
			Destroy(_buttonContainer.gameObject);
		}
		_buttonContainer = HorizontalScroll.CreateScroller(0.25f, 0.5f);
		_buttonContainer.gameObject.transform.parent = this.transform;
        

		_levelButtons.Clear();

        var sorter = new LevelSorter();
        // Tiles are added in ascending order number. Levels with a negative order number get no
        // tile, and the last one added becomes _lastLevel, the highest-ordered shown level.
        _levels.Sort(sorter);
        
        foreach ( var level in _levels )
        {
			if ( level._orderNumber < 0 ) continue;
            CreateLevelButton(level);
			_lastLevel = level;
        }

		_buttonContainer.SetRelativeScreenPosition(new Vector2(0.24f, 0.5f), 0.1f);

		// "{0:0%}" multiplies by 100 and rounds to a whole percent: 0.756 shows as "76%".
		_completion.SetText(string.Empty + string.Format ("{0:0%}", _landmark.GetLandmarkProgress()));

		// _itemOffset is not reset here, so it is re-clamped against the new level count.
		ConstrainCurrent();
		SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 10);
		this.Show();
	}
	
	/// <summary>
	/// Passed to MazeInfo as the isLast flag.
	/// </summary>
	MazeLevel _lastLevel;

	public bool HandleUIEvent(UIEvent e) {
		// Returning from the boastings panel shows this panel again.
		if (e.GetEventType() == UIEventType.ElementClosing && e.GetSource() == _boastingPanel)
		{
			this.Show();
			return true;
		}
		else if (e.GetEventType() == UIEventType.ButtonClicked) {
			if (e.GetSource() == _returnButton)
			{
				DestroyElement();
				return true;
			}
			else if(e.GetSource() == _arrowLeft)
			{
				// The left arrow and a right swipe both raise the offset toward earlier tiles;
				// ConstrainCurrent keeps it at most 0.
				++_itemOffset;
				ConstrainCurrent();
				return true;
			}
			else if(e.GetSource() == _arrowRight)
			{
				--_itemOffset;
				ConstrainCurrent();
				return true;
			}
			else
			{
				// Any other clicked source is taken as a level tile button, and its level is kept
				// in the field for a later message-box answer.
				var btn = (ButtonUIElement)e.GetSource();				
				level = _levelButtons[btn];
				
				bool canEnter = level.CanEnterMaze(_landmark);
				bool isLast = (level == _lastLevel);

				// Enterable: hand the maze details to the GameManager, open the boastings panel
				// and hide; this panel listens for that panel's ElementClosing.
				if ( canEnter )
				{
					var info = ScriptableObject.CreateInstance<MazeInfo>();
					info.Initialize(_region._regionName, _landmark._landmarkName, level._mazeName, level.HasBeenPlayed(), level.WasPlatinumReceived(), level.GetNonFarmablesAcquired(), level._boastings, level._mazeLevel, level._mazeGoldBudget, isLast);

					GameManager gm = GameManager.GetInstance();
					gm.SetCurrentMaze(info);

					_boastingPanel = BoastingsPanel.CreateInstance();
					_boastingPanel.LaunchLevel(level);
					_boastingPanel.AddListener(this);
					
					Hide();
				}
				else
				{
					var cond = level.GetCondition();

					// Gold and Crystals prompts have Yes disabled and no listener. Level and XP
					// prompts enable Yes and report back here. The PlatinumStars box shows current
					// stars against cond._quantity, such as "4 / 10", with only Ok.
					switch ( cond._method )
					{
					case LockMethod.Gold:
						MessageBox.CreateMessageBox("You don't have enough gold. Buy more?","Yes","No").SetYesEnabled(false);
						break;
					case LockMethod.Crystals:
						MessageBox.CreateMessageBox("You don't have enough crystals. Buy more?","Yes","No").SetYesEnabled(false);
						break;
					case LockMethod.Level:
						var msgbox = MessageBox.CreateMessageBox("You aren't a high enough level. Buy XP?","Yes","No");
						msgbox.SetYesEnabled(true);
						msgbox.AddListener(this);
						break;
					case LockMethod.XP:
						var xpmsgbox = MessageBox.CreateMessageBox("You don't have enough XP. Buy more?","Yes","No");
						xpmsgbox.SetYesEnabled(true);
						xpmsgbox.AddListener(this);
						break;
					case LockMethod.PlatinumStars:
						var platmsgbox = MessageBox.CreateMessageBox("You don't have enough Platinum Stars. " + StatsTracker.GetInstance()._mazePlatinumStars + " / " + cond._quantity,
							"","Ok");
						platmsgbox.SetYesEnabled(false);
						platmsgbox.AddListener(this);
						break;
					}
				}
				
				// Every level-tile click counts as handled, whether or not the level opened.
				return true;
			}
		}
		else if (e.GetEventType() == UIEventType.MessageBoxAnswered)
		{
			// Yes opens a crystal-to-level conversion for the gap between the required quantity
			// and the player's level, so 10 required at level 7 asks for 3, then closes this
			// panel. No is reported as a declined purchase, and either way the method returns
			// false.
			if ( (bool)e.GetObject() )
			{
				CurrencyConversionPanel.CreateConversionPanel( CurrencyConversionPanel.ConversionType.CrystalToLevel,( (Int32)this.level._condition._quantity - GameManager.GetCurrentPlayer().GetLevel() ) );
				DestroyElement();
			} 
			else 
			{
				ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage("Level", "conversion");
			}
		} 
		
		return false;
	}
	
	public bool HandleGestureEvent(GestureEvent e)
	{
		// Swipes are ignored while hidden, for example while the boastings panel is up.
		if (!this.IsShowing())
			return false;
		
		switch (e.GetEventType())
		{
		case GestureEventType.SwipeRight:
			++_itemOffset;
			ConstrainCurrent();
			return true;
		case GestureEventType.SwipeLeft:
			--_itemOffset;
			ConstrainCurrent();
			return true;
		// Vertical swipes fall through to false and stay unhandled.
		case GestureEventType.SwipeUp:
			break;
		case GestureEventType.SwipeDown:
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// Showing the panel refreshes arrow visibility.
	/// </summary>
	protected override void DoShow()
	{
		CheckArrows();
	}
}
