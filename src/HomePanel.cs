/*
 * Runs the home/pause HUD: a home button opens and closes a sliding row of menu buttons, and in
 * maze mode the same action pauses the game and slides in side panes for boastings, passive
 * abilities and party members. Each row button opens at most one sub-panel at a time, tracked in
 * _activePane and _lastButtonPressed, with the home button then acting as a back control. The exit
 * button opens a yes/no box whose answer leaves the current mode. Game-state events keep
 * _previousState and the minimap button in step with region and maze mode. Obtain the panel
 * through GetInstance, which finds or creates it and initializes it once.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Home Panel")]
public class HomePanel : UIContainer, IGameStateHandler, IUIHandler
{
    /// <summary>
    /// Cached instance filled by GetInstance, either from an object already in the scene or from a
    /// newly instantiated prefab.
    /// </summary>
    private static HomePanel _instance;
    private ButtonUIElement _homeButton;
    private ButtonUIElement _equipmentButton;
    private ButtonUIElement _summaryButton;
    private ButtonUIElement _minimapButton;
    private ButtonUIElement _calendarButton;
    private ButtonUIElement _soundButton;
    private ButtonUIElement _socialButton;
    private ButtonUIElement _moreGamesButton;
    private ButtonUIElement _exitButton;
    /// <summary>
    /// Holds every row button except home. The home button is parented to the panel itself, so it
    /// stays visible while this row slides away.
    /// </summary>
    private SlidingPane _buttonContainer;
    private SlidingPane _partyPane;
    private UI3DIcon _partyMember1;
    private UI3DIcon _partyMember2;
    private UI3DIcon _partyMember3;
    private UI3DIcon _partyMember4;
    private UITextElement _xpBonus;
    public SlidingPane _boastingsPane;
    /// <summary>
    /// Three displays created once in SetupUI and refilled by FillBoastingsPane. Their count caps
    /// how many boastings can be shown.
    /// </summary>
    private List<BoastingHUDDisplay> _boastingDisplays;
    public SlidingPane _abilitiesPane;
    private List<PassiveAbility> _abilities;
    /// <summary>
    /// The sub-panel currently open: a row button's panel, the return message box, or a panel
    /// passed to openWithPane. It is null when none is open, and is cleared when that panel raises
    /// ElementClosing.
    /// </summary>
    private UIContainer _activePane;
    /// <summary>
    /// The row button that opened _activePane. A second click on the same button closes the panel
    /// instead of reopening it.
    /// </summary>
    private ButtonUIElement _lastButtonPressed;
    /// <summary>
    /// Game mode captured when the menu opens, or when a state change enters region or maze mode.
    /// It picks the home button textures, decides whether to pause or unpause, and chooses where
    /// the exit confirmation leads.
    /// </summary>
    private GameStateManager.GameState _previousState;
    public CheatConsoleController _cheatController;
    /// <summary>
    /// Guard that pairs MoveUp and MoveDown, so repeated calls in one direction shift the panel
    /// only once.
    /// </summary>
    private bool _isMovedUp;

    /// <summary>
    /// Initialize runs only when the cache was empty, so later calls return the same panel without
    /// rebuilding it. The scene is searched before the prefab is loaded, so an existing panel is
    /// reused.
    /// </summary>
    public static HomePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = (HomePanel)GameObject.FindObjectOfType(typeof(HomePanel));
            if (_instance == null)
            {
                // The loaded asset is cloned and cast to GameObject; the HomePanel component is
                // then taken from the clone.
                GameObject uiElement = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/HomePanel", typeof(GameObject)));
                _instance = uiElement.GetComponent<HomePanel>();
            }

            _instance.Initialize();
        }

        return _instance;
    }

    /// <summary>
    /// Adds a cheat console controller to this object and registers as its listener. It then builds
    /// the UI and keeps the panel alive across scene loads.
    /// </summary>
    protected override void InitializeElement()
    {
        _lastButtonPressed = null;
        _cheatController = gameObject.AddComponent<CheatConsoleController>();
        _cheatController.AddListener(this);
        // Cheat checks stay off while the menu is closed. They are turned on when the menu opens
        // from the home button or openWithPane, and off again on hide or once the console is
        // shown.
        _cheatController.SetCheckForCheats(false);
        SetupUI();
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
    }

    /// <summary>
    /// Creates all child elements, parents them to their panes, and computes each pane's settings
    /// only after its children are attached, so the children are included. The four panes are then
    /// reparented under this panel. Registration for game-state events comes last, once every field
    /// it touches exists.
    /// </summary>
    private void SetupUI()
    {
        _isMovedUp = false;
        // The panel container itself takes no hits; input goes to the child buttons.
        SetCanBeHit(false);

        _buttonContainer = SlidingPane.CreateSlidingPane();
        _buttonContainer.InitializeSlider(new Vector2(0, .157f), .5f, 0, 0.2f, false);

        _boastingsPane = SlidingPane.CreateSlidingPane();
        _boastingsPane.InitializeSlider(new Vector2(0.38f, 0), .5f, 0, 2f, false);

        UI3DIcon boastingPanelBackground = UI3DIcon.Create3DIcon("UITextures/PausePanel/PausePanelBackground");
        boastingPanelBackground.SetPixelDimensions(512, 512);
        boastingPanelBackground.SetRelativeScreenPosition(new Vector2(-.1725f, .42f), .1f);
        boastingPanelBackground.Hide();
        boastingPanelBackground.gameObject.transform.parent = _boastingsPane.transform;

        _boastingDisplays = new List<BoastingHUDDisplay>();
        //add the boastings for feed the world
        for (int i = 0; i < 3; i++)
        {
            BoastingHUDDisplay boastingDisplay = BoastingHUDDisplay.CreateBoastingHUDDisplay();
            _boastingDisplays.Add(boastingDisplay);
            boastingDisplay.SetShowBackground(false);
            boastingDisplay.SetRelativeScreenPosition(new Vector2(-.24f, .52f - (i * .13f)), -.3f);
            boastingDisplay.SetCanBeShown(false);
            boastingDisplay.Hide();

            boastingDisplay.gameObject.transform.parent = _boastingsPane.transform;
        }
        _boastingsPane.Hide();
        _boastingsPane.SetCanBeHit(false);

        _homeButton = ButtonUIElement.CreateButton("UITextures/PausePanel/PauseButton_Up", "UITextures/PausePanel/PauseButton_Down");
        _homeButton.SetRelativeScreenPosition(new Vector2(.05f, .075f), .15f);
        _homeButton.SetPixelDimensions(128, 128);
        _homeButton.AddListener(this);
        // Parented to the panel rather than the sliding row, so the home button stays on screen
        // when the row is closed.
        _homeButton.transform.parent = this.transform;

        //create all the buttons for the pause panel
        _equipmentButton = ButtonUIElement.CreateButton("UITextures/PausePanel/EquipmentButton_Up", "UITextures/PausePanel/EquipmentButton_Down");
        _equipmentButton.SetRelativeScreenPosition(new Vector2(.15f, .075f), .1f);
        _equipmentButton.SetPixelDimensions(128, 128);
        _equipmentButton.AddListener(this);
        _equipmentButton.transform.parent = _buttonContainer.transform;

        _summaryButton = ButtonUIElement.CreateButton("UITextures/PausePanel/SummaryButton_Up", "UITextures/PausePanel/SummaryButton_Down");
        _summaryButton.SetRelativeScreenPosition(new Vector2(.25f, .075f), .1f);
        _summaryButton.SetPixelDimensions(128, 128);
        _summaryButton.AddListener(this);
        _summaryButton.transform.parent = _buttonContainer.transform;

        // Unlike the other buttons, this one gets a third, disabled texture. Its enabled state is
        // set later by HandleGameStateChange.
        _minimapButton = ButtonUIElement.CreateButton("UITextures/PausePanel/MapButton_Up", "UITextures/PausePanel/MapButton_Down", "UITextures/PausePanel/DisabledMapButton_Down");
        _minimapButton.SetRelativeScreenPosition(new Vector2(.55f, .075f), .1f);
        _minimapButton.SetPixelDimensions(128, 128);
        _minimapButton.AddListener(this);
        _minimapButton.transform.parent = _buttonContainer.transform;

        _calendarButton = ButtonUIElement.CreateButton("UITextures/PausePanel/CalendarButton_Up", "UITextures/PausePanel/CalendarButton_Down");
        _calendarButton.SetRelativeScreenPosition(new Vector2(.45f, .075f), .1f);
        _calendarButton.SetPixelDimensions(128, 128);
        _calendarButton.AddListener(this);
        _calendarButton.transform.parent = _buttonContainer.transform;

        _soundButton = ButtonUIElement.CreateButton("UITextures/PausePanel/SoundOnButton_Up", "UITextures/PausePanel/SoundOnButton_Down");
        _soundButton.SetRelativeScreenPosition(new Vector2(.65f, .075f), .1f);
        _soundButton.SetPixelDimensions(128, 128);
        _soundButton.AddListener(this);
        _soundButton.transform.parent = _buttonContainer.transform;

        _socialButton = ButtonUIElement.CreateButton("UITextures/PausePanel/SocialButton_Up", "UITextures/PausePanel/SocialButton_Down");
        _socialButton.SetRelativeScreenPosition(new Vector2(.35f, .075f), .1f);
        _socialButton.SetPixelDimensions(128, 128);
        _socialButton.AddListener(this);
        _socialButton.transform.parent = _buttonContainer.transform;

        // Row x positions run .15 equipment, .25 summary, .35 social, .45 calendar, .55 minimap,
        // .65 sound, then .75 more games and .85 exit. When the CrystalBuyer flag is set, the
        // more-games button is not created and _moreGamesButton stays null.
        if (!CrystalBuyer.isAmazon)
        {
            _moreGamesButton = ButtonUIElement.CreateButton("UITextures/PausePanel/MoreGamesButton_Up", "UITextures/PausePanel/MoreGamesButton_Down");
            _moreGamesButton.SetRelativeScreenPosition(new Vector2(.75f, .075f), .1f);
            _moreGamesButton.SetPixelDimensions(128, 128);
            _moreGamesButton.AddListener(this);
            _moreGamesButton.transform.parent = _buttonContainer.transform;
        }

        _exitButton = ButtonUIElement.CreateButton("UITextures/PausePanel/ExitButton_Up", "UITextures/PausePanel/ExitButton_Down");
        _exitButton.SetRelativeScreenPosition(new Vector2(.85f, .075f), .1f);
        if (CrystalBuyer.isAmazon)
        {
            // Moves exit into the .75 slot the missing more-games button would have used, so the
            // row has no gap.
            _exitButton.SetRelativeScreenPosition(new Vector2(.75f, .075f), .1f);
        }
        _exitButton.SetPixelDimensions(128, 128);
        _exitButton.AddListener(this);
        _exitButton.transform.parent = _buttonContainer.transform;

        DontDestroyOnLoad(_buttonContainer);
        DontDestroyOnLoad(_boastingsPane);
        // Settings are computed here, after all three displays and the background are parented, so
        // they count toward the pane.
        _boastingsPane.CalculateContainerSettings();
        _boastingsPane.UpdatePosition(0);

        _buttonContainer.CalculateContainerSettings();
        _buttonContainer.SetRelativeScreenPosition(new Vector2(.49f, -.08f), .2f);
        _buttonContainer.Hide();

        _partyPane = SlidingPane.CreateSlidingPane();
        _partyPane.InitializeSlider(new Vector2(0.95f, 0), .5f, 0, 2f, false);
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/Social/Social Pause Background");
        background.SetPixelDimensions(1024, 256);
        background.SetRelativeScreenPosition(new Vector2(-.6f, .77f), 2f);
        background.gameObject.transform.parent = _partyPane.transform;
        UITextElement partyMembers = UITextElement.CreateText("Your Party Members", "GRF", 62, -1);
        partyMembers.SetColor(Color.black);
        partyMembers.SetRelativeScreenPosition(new Vector2(-.65f, .83f), 1.9f);
        partyMembers.transform.parent = _partyPane.transform;
        //add important stuff
        UI3DIcon xpBonusIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/XPSummary");
        xpBonusIcon.SetPixelDimensions(168, 168);
        xpBonusIcon.SetRelativeScreenPosition(new Vector2(-.4f, .77f), 1.9f);
        xpBonusIcon.transform.parent = _partyPane.transform;

        _xpBonus = UITextElement.CreateText("+0", "GRF", 42, -1);
        _xpBonus.SetRelativeScreenPosition(new Vector2(-.35f, .77f), 1.9f);
        _xpBonus.SetColor(Color.black);
        _xpBonus.transform.parent = _partyPane.transform;

        // Frame i is placed at x = -.8 + .1·i, so the first four frames line up with the four
        // member pictures at -.8, -.7, -.6 and -.5.
        for (int i = 0; i < PartyManager.MAX_SLOTTABLE; i++)
        {
            UI3DIcon frame = UI3DIcon.Create3DIcon("UITextures/Social/image_frame");
            frame.SetPixelDimensions(100, 100);
            frame.SetCanBeHit(false);
            frame.SetRelativeScreenPosition(new Vector2(-.8f + i * .1f, .73f), 1.9f);
            frame.transform.parent = _partyPane.transform;
        }

        // The four member pictures start with a placeholder texture; fillPartyPane swaps in
        // profile pictures and decides which are shown.
        _partyMember1 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember2 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember3 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember4 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember1.SetPixelDimensions(58, 58);
        _partyMember2.SetPixelDimensions(58, 58);
        _partyMember3.SetPixelDimensions(58, 58);
        _partyMember4.SetPixelDimensions(58, 58);

        _partyMember1.SetRelativeScreenPosition(new Vector2(-.8f, .73f), 1.8f);
        _partyMember2.SetRelativeScreenPosition(new Vector2(-.7f, .73f), 1.8f);
        _partyMember3.SetRelativeScreenPosition(new Vector2(-.6f, .73f), 1.8f);
        _partyMember4.SetRelativeScreenPosition(new Vector2(-.5f, .73f), 1.8f);


        _partyMember1.transform.parent = _partyPane.transform;
        _partyMember2.transform.parent = _partyPane.transform;
        _partyMember3.transform.parent = _partyPane.transform;
        _partyMember4.transform.parent = _partyPane.transform;


        //Passive Abilities
        _abilitiesPane = SlidingPane.CreateSlidingPane();
        _abilitiesPane.InitializeSlider(new Vector2(-.39f, 0), .5f, 0, .1f, false);

        UI3DIcon panelBackground = UI3DIcon.Create3DIcon("UITextures/PausePanel/PassiveAbilitiesPanelBackground");
        panelBackground.SetPixelDimensions(512, 620);
        panelBackground.SetRelativeScreenPosition(new Vector2(1.2f, .54f), .1f);
        panelBackground.gameObject.transform.parent = _abilitiesPane.transform;

        UITextElement title = UITextElement.CreateText("Abilities", "GRF", 62, -1);
        title.SetColor(Color.black);
        title.SetRelativeScreenPosition(new Vector2(1.2f, .83f), .09f);
        title.transform.parent = _abilitiesPane.transform;

        //add Abilities

        _abilities = GameManager.GetCurrentPlayer()._passiveAbilities;
        // FillAbilitiesPane finds this scroller through GetComponentInChildren and destroys it, so
        // a VerticalScroll must always exist under _abilitiesPane before that call.
        VerticalScroll passiveAbilityScrollBar = VerticalScroll.CreateScroller(.01f, .01f, true);
        passiveAbilityScrollBar.transform.parent = _abilitiesPane.transform;
        foreach (PassiveAbility ability in _abilities)
        {
            UITextElement abilityDescription = UITextElement.CreateText(ability.ToString(), "GRF", 32, -1);
            abilityDescription.SetColor(Color.black);
            passiveAbilityScrollBar.AddElement(abilityDescription);
        }
        passiveAbilityScrollBar.SetRelativeScreenPosition(new Vector2(1.2f, .4f), .1f);

        DontDestroyOnLoad(_abilitiesPane);
        _abilitiesPane.CalculateContainerSettings();
        _abilitiesPane.UpdatePosition(0);
        _abilitiesPane.SetCanBeHit(false);
        // Reparenting all four panes under the panel makes them follow the panel when it is moved
        // or hidden.
        _buttonContainer.transform.parent = this.transform;
        _abilitiesPane.transform.parent = this.transform;
        _boastingsPane.transform.parent = this.transform;
        _partyPane.transform.parent = this.transform;
        
        // Computed after the panes are reparented, so the panel's own settings include them.
        CalculateContainerSettings();

        GameStateManager.GetInstance().AddListener(this);
    }

    /// <summary>
    /// Hides all four pictures and resets the bonus to "+0", then reveals one picture per slotted
    /// friend. Each later test overwrites the bonus text. For example, two friends show pictures 1
    /// and 2 with "+3", and four or more show all four with "+5". Only the first four friends are
    /// used. The party pane slides in afterwards.
    /// </summary>
    private void fillPartyPane()
    {
        _partyMember1.SetCanBeShown(false);
        _partyMember2.SetCanBeShown(false);
        _partyMember3.SetCanBeShown(false);
        _partyMember4.SetCanBeShown(false);
        _xpBonus.SetText("+0");
        List<SocialUser> partyList = PartyManager.GetInstance().GetSlottedFriends();
        if (partyList.Count > 0)
        {
            _partyMember1.SetTexture(partyList[0].GetProfilePic());
            _partyMember1.SetCanBeShown(true);
            _xpBonus.SetText("+1");
        }
        if (partyList.Count > 1)
        {
            _partyMember2.SetTexture(partyList[1].GetProfilePic());
            _partyMember2.SetCanBeShown(true);
            _xpBonus.SetText("+3");
        }
        if (partyList.Count > 2)
        {
            _partyMember3.SetTexture(partyList[2].GetProfilePic());
            _partyMember3.SetCanBeShown(true);
            _xpBonus.SetText("+4");
        }
        if (partyList.Count > 3)
        {
            _partyMember4.SetTexture(partyList[3].GetProfilePic());
            _partyMember4.SetCanBeShown(true);
            _xpBonus.SetText("+5");
        }

        _partyPane.StartSlide(false);
    }

    /// <summary>
    /// Shifts the panel up by .15 of relative screen height. A second MoveUp before MoveDown
    /// returns early, so the total shift stays .15.
    /// </summary>
    public void MoveUp()
    {
        // add movedup functionality so you don't move it twice
        if (_isMovedUp)
        {
            return;
        }
        _isMovedUp = true;


        Vector2 position = GetRelativeScreenPosition();
        position.y += .15f;
        SetRelativeScreenPosition(position, -1);
    }

    /// <summary>
    /// Undoes MoveUp by .15, and does nothing unless the panel is currently moved up.
    /// </summary>
    public void MoveDown()
    {
        if (!_isMovedUp)
        {
            return;
        }
        _isMovedUp = false;
        Vector2 position = GetRelativeScreenPosition();
        position.y -= .15f;
        SetRelativeScreenPosition(position, -1);
    }

    /// <summary>
    /// Restores the pause icon on the home button, stops cheat checks and finishes the slide on all
    /// four panes. An open _activePane is left as it is.
    /// </summary>
    protected override void DoHide()
    {
        _homeButton.ResetTextures("UITextures/PausePanel/PauseButton_Up", "UITextures/PausePanel/PauseButton_Down");
        _cheatController.SetCheckForCheats(false);
        _boastingsPane.FinishSlide(false);
        _buttonContainer.FinishSlide(false);
        _abilitiesPane.FinishSlide(false);
        _partyPane.FinishSlide(false);
    }

    /// <summary>
    /// For each notification flag, adds a WiggleEffect to the related button unless one is already
    /// present, so repeated shows never stack effects. Clicking that button removes the effect and
    /// clears the flag.
    /// </summary>
    protected override void DoShow()
    {
        if (ItemStoreDataBase.getInstance()._hasNewItem)
        {
            WiggleEffect itemWiggle = _equipmentButton.GetComponent<WiggleEffect>();
            // Unity's Component-to-bool conversion is false for a missing component, so this test
            // means no effect exists yet.
            if (!itemWiggle)
            {
                WiggleEffect eqwiggle = _equipmentButton.gameObject.AddComponent<WiggleEffect>();
                eqwiggle._offset = .3f;
                eqwiggle._amplitude = .2f;
                eqwiggle._speed = 6;
            }
        }

        if (ItemStoreDataBase.getInstance()._hasNewArtifact)
        {
            WiggleEffect artWiggle = _summaryButton.GetComponent<WiggleEffect>();
            if (!artWiggle)
            {
                WiggleEffect artiwiggle = _summaryButton.gameObject.AddComponent<WiggleEffect>();
                artiwiggle._offset = .3f;
                artiwiggle._amplitude = .2f;
                artiwiggle._speed = 6;
            }
        }

        if (FutureEventsManager.GetInstance()._newEventsAdded)
        {
            WiggleEffect calWiggle = _calendarButton.GetComponent<WiggleEffect>();
            if (!calWiggle)
            {
                WiggleEffect cWiggle = _calendarButton.gameObject.AddComponent<WiggleEffect>();
                cWiggle._offset = .3f;
                cWiggle._amplitude = .2f;
                cWiggle._speed = 6;
            }
        }

        if (PartyManager.GetInstance()._partyChangedSize)
        {
            WiggleEffect socWiggle = _socialButton.GetComponent<WiggleEffect>();
            if (!socWiggle)
            {
                WiggleEffect swiggle = _socialButton.gameObject.AddComponent<WiggleEffect>();
                swiggle._offset = .3f;
                swiggle._amplitude = .2f;
                swiggle._speed = 6;
            }
        }

        base.DoShow();
    }

    /// <summary>
    /// The prompt text follows _previousState; any other mode leaves it as an empty string. The box
    /// reports its answer back through HandleUIEvent as MessageBoxAnswered.
    /// </summary>
    public UIContainer LaunchReturnMenu()
    {
        string message = string.Empty;
        switch (_previousState)
        {
            case GameStateManager.GameState.regionMode:
                message = "Do you want to return to the World Map?";
                break;
            case GameStateManager.GameState.mazeMode:
                message = "Do you want to return to the Region Map?";
                break;
            case GameStateManager.GameState.combatMode:
                message = "Do you want to return to the maze?";
                break;
        }

        MessageBox menu = MessageBox.CreateMessageBox(message, "Yes", "No");
        menu.AddListener(this);

        return menu;
    }

    /// <summary>
    /// Only StateChanged events are handled and return true; all others return false. For example,
    /// region to maze enables the minimap and stores maze mode. Maze to combat keeps it enabled
    /// because maze mode stays stored. Maze back to region first stores region and then disables
    /// it. Entering region from another mode also slides the button row and shows the hide icon.
    /// </summary>
    public bool HandleGameStateChange(GameStateEvent e)
    {
        GameStateEventType eventType = e.GetEventType();
        switch (eventType)
        {
            case GameStateEventType.StateChanged:
                {
                    GameStateManager.GameState nextState = (GameStateManager.GameState)e.GetObject();
                    if (nextState == GameStateManager.GameState.regionMode && _previousState != GameStateManager.GameState.regionMode)
                    {
                        _buttonContainer.StartSlide(false);
                        _homeButton.ResetTextures("UITextures/PausePanel/HideButton_Up", "UITextures/PausePanel/HideButton_Down");
                        _previousState = GameStateManager.GameState.regionMode;
                    }
                    // This test reads _previousState after the region update above. The minimap
                    // button is enabled when entering maze mode or while the stored mode is maze.
                    if (_previousState == GameStateManager.GameState.mazeMode || nextState == GameStateManager.GameState.mazeMode)
                    {
                        _minimapButton.SetButtonEnabled(true);
                    }
                    else
                        _minimapButton.SetButtonEnabled(false);

                    // Maze mode is stored after the button check.
                    if (nextState == GameStateManager.GameState.mazeMode)
                    {
                        _previousState = GameStateManager.GameState.mazeMode;
                    }
                    return true;
                }
        }

        return false;
    }

    /// <summary>
    /// Handles three event types: a sub-panel closing, button clicks (including the cheat
    /// controller's), and yes/no answers. Clicks on sound or more games, and all message box
    /// answers, return true. The other paths break and return false.
    /// </summary>
    public bool HandleUIEvent(UIEvent e)
    {
        UIEventType type = e.GetEventType();

        switch (type)
        {
            case UIEventType.ElementClosing:
                // Only the tracked sub-panel clears _activePane. Other elements closing leave it
                // unchanged.
                if (e.GetSource() == _activePane)
                {
                    _activePane = null;
                    AssetLoader.GetInstance().UnloadUnused();
                }
                break;

            case UIEventType.ButtonClicked:
                {
                    if (e.GetSource() == _homeButton)
                    {
                        // Cleared on every home click, so after a back action the next row click
                        // is not treated as a repeat of the old button.
                        _lastButtonPressed = null;

                        // Row hidden means the menu is opening. The game-state is captured before
                        // the row slides in. Only maze mode pauses here and fills the three side
                        // panes; region mode pauses later, when a sub-panel opens.
                        if (!_buttonContainer.IsShowing())
                        {
                            if (GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode)
                            {
                                _homeButton.ResetTextures("UITextures/PausePanel/HideButton_Up", "UITextures/PausePanel/HideButton_Down");
                            }
                            else
                            {
                                _homeButton.ResetTextures("UITextures/PausePanel/ResumeButton_Up", "UITextures/PausePanel/ResumeButton_Down");
                            }
                            _cheatController.SetCheckForCheats(true);

                            _previousState = GameStateManager.GetInstance().GetGameState();


                            _buttonContainer.StartSlide(false);

                            if (_previousState == GameStateManager.GameState.mazeMode)
                            {
                                GameStateManager.GetInstance().Pause(true);

                                FillBoastingsPane();
                                FillAbilitiesPane();
                                fillPartyPane();

						    }
                        }
                        else
                        {

                            //this isn't the question menu
                            if (_activePane != null)
                            {
                                _activePane.DestroyElement();
                                AssetLoader.GetInstance().UnloadUnused();
                                _activePane = null;
                                if (!_boastingsPane.IsShowing() && _previousState == GameStateManager.GameState.mazeMode)
                                {
                                    _boastingsPane.StartSlide(false);
                                    fillPartyPane();
                                }
                                if (!_abilitiesPane.IsShowing() && _previousState == GameStateManager.GameState.mazeMode)
                                {
                                    FillAbilitiesPane();
                                }
                                else
                                {
                                    _abilitiesPane.FinishSlide(false);
                                }

                                if (_previousState == GameStateManager.GameState.regionMode)
                                {
                                    _homeButton.ResetTextures("UITextures/PausePanel/HideButton_Up", "UITextures/PausePanel/HideButton_Down");
                                }
                                else
                                {
                                    _homeButton.ResetTextures("UITextures/PausePanel/ResumeButton_Up", "UITextures/PausePanel/ResumeButton_Down");
                                }
                                if (_previousState == GameStateManager.GameState.regionMode)
                                {
                                    GameStateManager.GetInstance().UnPause();
                                }
                            }
                            else//it is in your room
                            {
                                if (GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode)
                                {
                                    _homeButton.ResetTextures("UITextures/PausePanel/ShowButton_Up", "UITextures/PausePanel/ShowButton_Down");
                                }
                                else
                                {
                                    _homeButton.ResetTextures("UITextures/PausePanel/PauseButton_Up", "UITextures/PausePanel/PauseButton_Down");
                                }

                                GameStateManager.GetInstance().UnPause();
                                _buttonContainer.FinishSlide(false);
                                _boastingsPane.FinishSlide(false);
                                _abilitiesPane.FinishSlide(false);
                                _partyPane.FinishSlide(false);
                            }
                        }
                    }
                    else if (e.GetSource() == _cheatController)
                    {
                        // Cheat checks are disabled before the console opens, so the same input
                        // does not fire again while the console is showing.
                        _cheatController.SetCheckForCheats(false);
                        // Like a row button's sub-panel, the console opens with the side panes closed.
                        _boastingsPane.FinishSlide(false);
                        _abilitiesPane.FinishSlide(false);
                        _partyPane.FinishSlide(false);
                        CheatConsole.GetInstance().Show();
                    }
                    else
                    {
                        // Sound and more games return early, before the side panes are closed, so
                        // neither affects the open menu layout.
                        if (e.GetSource() == _soundButton)
                        {
                            if (GameStateManager.GetInstance().isMuted)
                            {
                                GameStateManager.GetInstance().isMuted = false;
                                _soundButton.ResetTextures("UITextures/PausePanel/SoundOnButton_Up", "UITextures/PausePanel/SoundOnButton_Down");
                            }
                            else
                            {
                                GameStateManager.GetInstance().isMuted = true;
                                _soundButton.ResetTextures("UITextures/PausePanel/SoundOffButton_Up", "UITextures/PausePanel/SoundOffButton_Down");
                            }
                            return true;
                        }
                        else if (e.GetSource() == _moreGamesButton)
                        {
                            PlayHavenManager.instance.ContentRequest("moregames");
                            return true;
                        }

                        // Every other row button closes the side panes before opening its own
                        // panel.
                        _boastingsPane.FinishSlide(false);
                        _abilitiesPane.FinishSlide(false);
                        _partyPane.FinishSlide(false);
                        //this if is for when you click when you've already selected that particalur panel.
                        if (_activePane != null)
                        {
                            _activePane.DestroyElement();
                            AssetLoader.GetInstance().UnloadUnused();
                            if (e.GetSource() == _lastButtonPressed)
                            {
                                if (_previousState == GameStateManager.GameState.regionMode)
                                {
                                    GameStateManager.GetInstance().UnPause();

                                }
                                ResetLastButtonPressed();
                                return true;
                            }
                        }
                        //if it passes that, then what was appened befor will allways happen
                        if (_previousState == GameStateManager.GameState.regionMode)
                        {
                            GameStateManager.GetInstance().Pause(true);
                        }
                        _homeButton.ResetTextures("UITextures/PausePanel/BackButton_Up", "UITextures/PausePanel/BackButton_Down");
                        // The cast assumes that only ButtonUIElement sources reach this point.
                        _lastButtonPressed = (ButtonUIElement)e.GetSource();
                        if (e.GetSource() == _exitButton)
                        {
                            _activePane = LaunchReturnMenu();
                        }
                        else if (e.GetSource() == _equipmentButton)
                        {
                            // The menu prefab is cloned, then initialized before it is shown.
                            GameObject custMenu = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/CustomizationMenu", typeof(GameObject)));
                            custMenu.GetComponent<CustomizationMenu>().Initialize();
                            custMenu.GetComponent<CustomizationMenu>().Show();
                            // Opening the panel acknowledges the notification: the wiggle is
                            // removed and its flag cleared, so DoShow will not add it back until
                            // the flag is set again.
                            WiggleEffect itemWiggle = _equipmentButton.GetComponent<WiggleEffect>();
                            if (itemWiggle)
                            {
                                GameObject.Destroy(itemWiggle);
                                ItemStoreDataBase.getInstance()._hasNewItem = false;
                            }
                            _activePane = custMenu.GetComponent<CustomizationMenu>();
                        }
                        else if (e.GetSource() == _minimapButton)
                        {
                            MinimapController mpc = MinimapController.CreateInstance();
                            _activePane = mpc.GetUIContainer();
                        }
                        else if (e.GetSource() == _summaryButton)
                        {
                            _activePane = TreasureHorde.CreateTreasureHorde();
                            WiggleEffect artWiggle = _summaryButton.GetComponent<WiggleEffect>();
                            if (artWiggle)
                            {
                                GameObject.Destroy(artWiggle);
                                ItemStoreDataBase.getInstance()._hasNewArtifact = false;
                            }
                        }
                        else if (e.GetSource() == _calendarButton)
                        {
                            _activePane = CalendarPanel.CreateInstance();
                            WiggleEffect calWiggle = _calendarButton.GetComponent<WiggleEffect>();
                            if (calWiggle)
                            {
                                GameObject.Destroy(calWiggle);
                                FutureEventsManager.GetInstance()._newEventsAdded = false;
                            }
                        }
                        else if (e.GetSource() == _socialButton)
                        {
                            _activePane = SocialFriendDisplay.CreateInstance();
                            WiggleEffect socWiggle = _socialButton.GetComponent<WiggleEffect>();
                            if (socWiggle)
                            {
                                GameObject.Destroy(socWiggle);
                                PartyManager.GetInstance()._partyChangedSize = false;
                            }
                        }
                        // Registering here lets this panel receive the sub-panel's ElementClosing
                        // or MessageBoxAnswered events.
                        if (_activePane != null)
                        {
                            _activePane.AddListener(this);
                        }

                    }

                    break;
                }

            case UIEventType.MessageBoxAnswered:
                {
                    // The event object carries the user's choice as a bool.
                    bool answer = (bool)e.GetObject();
                    if (answer)
                    {
                        // A true answer unpauses, forgets the box, closes the row and the
                        // boastings and party panes, resets the pause icon, and then leaves the
                        // stored mode. Region goes to the world map. Maze reports the failed maze
                        // with its maze and room names before finishing it. Combat ends the
                        // combat.
                        GameStateManager.GetInstance().UnPause();
                        _activePane = null;
                        _boastingsPane.FinishSlide(false);
                        _buttonContainer.FinishSlide(false);
                        _partyPane.FinishSlide(false);
                        _homeButton.ResetTextures("UITextures/PausePanel/PauseButton_Up", "UITextures/PausePanel/PauseButton_Down");

                        switch (_previousState)
                        {
                            case GameStateManager.GameState.regionMode:
                                GameStateManager.GetInstance().StartWorldMap();
                                break;
                            case GameStateManager.GameState.mazeMode:
                                ReportingManager.GetInstance().SendMazeFailedMessage(false, GameManager.GetCurrentMaze().GetMazeName(), MazeRoomManager.GetInstance().GetCurrentRoom().GetRoomName());
                                GameStateManager.GetInstance().FinishMaze(null);
                                break;
                            case GameStateManager.GameState.combatMode:
                                GameStateManager.GetInstance().EndCombat();
                                break;
                        }
                    }
                    else
                    {
                        // Declining returns to the row. Only region mode unpauses, because that
                        // pause came from opening the box.
                        if (_previousState == GameStateManager.GameState.regionMode)
                        {
                            GameStateManager.GetInstance().UnPause();
                        }

                        ResetLastButtonPressed();
                    }
                    return true;
                }
        }
        return false;
    }

    /* ResetLastButtonPressed()
     * resets the last button clicked
     * used through openning and closeing whatever window is open
     */
    private void ResetLastButtonPressed()
    {
        if (_previousState == GameStateManager.GameState.mazeMode)
        {
            _boastingsPane.StartSlide(false);
            fillPartyPane();
            FillAbilitiesPane();
        }


        _lastButtonPressed = null;
        if (_previousState == GameStateManager.GameState.regionMode)
        {
            _homeButton.ResetTextures("UITextures/PausePanel/HideButton_Up", "UITextures/PausePanel/HideButton_Down");
        }
        else
        {
            _homeButton.ResetTextures("UITextures/PausePanel/ResumeButton_Up", "UITextures/PausePanel/ResumeButton_Down");
        }
    }


    /* FillBoastingsPane()
     * Loops through all boastings put them on the slider
     */
    public void FillBoastingsPane()
    {
        int i = 0;
        foreach (Boasting boastling in BoastingManager.GetInstance().GetBoastings())
        {
            _boastingDisplays[i].InitializeWithBoasting(boastling);
            _boastingDisplays[i].UpdateBoasting(false);
            _boastingDisplays[i].SetCanBeShown(true);
            i++;
        }
        _boastingsPane.StartSlide(false);
        for (int j = i; j < 3; j++)
        {
            _boastingDisplays[j].SetCanBeShown(false);
            _boastingDisplays[j].Hide();
        }
    }

    /* FillAbilitiesPane()
     * adds all the abilities to the panel
     */
    public void FillAbilitiesPane()
    {
        GameObject.Destroy(_abilitiesPane.GetComponentInChildren<VerticalScroll>().gameObject);
        _abilities = GameManager.GetCurrentPlayer()._passiveAbilities;
        VerticalScroll passiveAbilityScrollBar = VerticalScroll.CreateScroller(.01f, .01f, true);
        passiveAbilityScrollBar.transform.parent = _abilitiesPane.transform;

        //temporary variables
        List<PassiveAbility> tempAbilities = new List<PassiveAbility>();
        List<int> tempIntValues = new List<int>();
        foreach (PassiveAbility ability in _abilities)
        {
            // Each ability's values are refreshed with setIntValues before getIntValue is read
            // below.
            ability.setIntValues();

            // Abilities whose text is "Ability" are skipped. Abilities sharing an _abilityType
            // merge into one entry that keeps the first one's text and sums their values. For
            // example, values 5 and 10 of one type give a single total of 15. Types in
            // tempAbilities are unique, so at most one entry matches.
            if (ability.ToString() != "Ability")
            {
                bool addedValue = false;
                for (int i = 0; i < tempAbilities.Count; i++)
                {
                    if (tempAbilities[i]._abilityType == ability._abilityType)
                    {
                        tempIntValues[i] = tempIntValues[i] + ability.getIntValue();
                        addedValue = true;
                    }
                }
                if (!addedValue)
                {
                    tempAbilities.Add(ability);
                    tempIntValues.Add(ability.getIntValue());
                }
            }
        }
        for (int i = 0; i < tempAbilities.Count; i++)
        {
            if (tempAbilities[i].ToString() != "Ability")
            {
                UITextElement abilityDescription;
                // Positive totals append "+" and the number, such as "+15".
                if (tempIntValues[i] > 0)
                {
                    abilityDescription = UITextElement.CreateText(tempAbilities[i].ToString() + "+" + tempIntValues[i], "GRF", 32, -1);
                }
                else if (tempIntValues[i] == 0)
                {
                    // A zero total shows the text alone, except CombatTakeDamagePercDecrease,
                    // which appends "Naked".
                    if (tempAbilities[i]._abilityType == PassiveAbilityType.CombatTakeDamagePercDecrease)
                    {
                        abilityDescription = UITextElement.CreateText(tempAbilities[i].ToString() + "Naked", "GRF", 32, -1);
                    }
                    else
                    {
                        abilityDescription = UITextElement.CreateText(tempAbilities[i].ToString(), "GRF", 32, -1);
                    }
                }
                else if (tempIntValues[i] >= 100 || tempIntValues[i] <= -100)
                {
                    abilityDescription = UITextElement.CreateText(tempAbilities[i].ToString() + "immune!", "GRF", 32, -1);
                }
                else
                {
                    // The remaining negatives append the number, and its minus sign supplies the
                    // sign: -20 shows as text followed by -20.
                    abilityDescription = UITextElement.CreateText(tempAbilities[i].ToString() + tempIntValues[i], "GRF", 32, -1);
                }
                abilityDescription.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
                abilityDescription.SetColor(Color.black);
                passiveAbilityScrollBar.AddElement(abilityDescription);
            }
        }
        // The scroller is placed .08 left of and .15 above the pane's position.
        Vector2 position = new Vector2(_abilitiesPane.GetRelativeScreenPosition().x - .08f, _abilitiesPane.GetRelativeScreenPosition().y + .15f);
        passiveAbilityScrollBar.SetRelativeScreenPosition(position, .01f);
        _abilitiesPane.StartSlide(false);
    }

    /// <summary>
    /// Opens the menu straight onto a given panel. A different panel that is already open is
    /// destroyed. If none was open, the side panes are closed. The same panel is kept and shown
    /// again. It then records the mode, enables cheat checks, slides the row in and pauses in every
    /// mode. _lastButtonPressed is left unchanged.
    /// </summary>
    public void openWithPane(UIContainer panel)
    {
        _homeButton.ResetTextures("UITextures/PausePanel/BackButton_Up", "UITextures/PausePanel/BackButton_Down");
        if (_activePane != null)//if there's already somethind up
        {
            if (panel != _activePane)//and its not the one we want, destroy that one
            {
                _activePane.DestroyElement();
                AssetLoader.GetInstance().UnloadUnused();
            }
        }
        else
        {
            _abilitiesPane.FinishSlide(false);
            _boastingsPane.FinishSlide(false);
            _partyPane.FinishSlide(false);
        }
        _activePane = panel;
        _cheatController.SetCheckForCheats(true);
        _previousState = GameStateManager.GetInstance().GetGameState();
        _buttonContainer.StartSlide(false);
        GameStateManager.GetInstance().Pause(true);
        _activePane.Show();
    }
}
