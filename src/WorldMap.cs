/*
 * Builds the world map screen once in Start: region buttons over an ocean background, star and
 * progress texts for each region, and pins for regions where friends are playing. Unlock and
 * beaten flags are read from PlayerPrefs. Each locked region gets a disabled button and a hidden
 * HUD container, and the region after the last beaten one receives a RegionUnlocker. A click on a
 * region button starts that region through GameStateManager, and a click on a friend pin opens a
 * FriendPopup with that pin's friends. The map also listens for game state changes and unregisters
 * in DoDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * The world map screen that shows the regions, their progress and friends playing in them.
 */
[AddComponentMenu("UI/World Map")]
public class WorldMap : UIContainer, IGameStateHandler, IUIHandler
{
    /* The font size used for all text on the map */
    private const float TEXT_SIZE = 26f;

    /* The size used for all icons on the map */
    private const float ICON_SIZE = 50f;

    /// <summary>
    /// HandleUIEvent compares the click source against these references to pick the region.
    /// </summary>
    private UI3DIcon _background;
    private ButtonUIElement _asia;
    private ButtonUIElement _europe;
    private ButtonUIElement _egypt;
    private ButtonUIElement _mayan;

    /// <summary>
    /// The friends for each region; each list is also handed to its pin button as pass-along data.
    /// </summary>
    private List<SocialUser> _europeFriends;
    private List<SocialUser> _egyptFriends;
    private List<SocialUser> _mayaFriends;
    private List<SocialUser> _asiaFriends;

    /// <summary>
    /// Loaded from PlayerPrefs in Start; a region counts as unlocked only when its key holds
    /// exactly 1.
    /// </summary>
    private bool _europeUnlocked;
    private bool _egyptUnlocked;
    private bool _mayaUnlocked;
    private bool _asiaUnlocked;

    /// <summary>
    /// Each region's star and progress texts are parented here; Start hides the container of a
    /// locked region and makes every container unhittable.
    /// </summary>
    private UIContainer _europeHUDContainer;
    private UIContainer _egyptHUDContainer;
    private UIContainer _mayanHUDContainer;
    private UIContainer _asiaHUDContainer;

    private void Start()
    {
        Initialize();
        Show();

        _europeUnlocked = false;
        _egyptUnlocked = false;
        _mayaUnlocked = false;
        _asiaUnlocked = false;
        GameManager.GetCurrentPlayer().transform.position = new Vector3(100.0f, 100.0f, 100.0f);
        //hack so you cant see the player in the map

        if (PlayerPrefs.GetInt("Egypt_unlocked", 0) == 1)
        {
            _egyptUnlocked = true;
        }
        if (PlayerPrefs.GetInt("Europe_unlocked", 0) == 1)
        {
            _europeUnlocked = true;
        }
        if (PlayerPrefs.GetInt("Mayan_unlocked", 0) == 1)
        {
            _mayaUnlocked = true;
        }
        if (PlayerPrefs.GetInt("Asia_unlocked", 0) == 1)
        {
            _asiaUnlocked = true;
        }

        // The HUD containers must exist before SetupBoastings and SetupProgress run, because those
        // methods parent their texts into them.
        _europeHUDContainer = UIContainer.CreateContainer();
        _europeHUDContainer.transform.parent = transform;

        _egyptHUDContainer = UIContainer.CreateContainer();
        _egyptHUDContainer.transform.parent = transform;

        _mayanHUDContainer = UIContainer.CreateContainer();
        _mayanHUDContainer.transform.parent = transform;

        _asiaHUDContainer = UIContainer.CreateContainer();
        _asiaHUDContainer.transform.parent = transform;

        _background = UI3DIcon.Create3DIcon("UITextures/WorldMap/World_Map_ocean");
        _background.SetPixelDimensions(UIManager.EXPECTED_WIDTH, UIManager.EXPECTED_HEIGHT);
        // Centred on screen; the second argument is 25 for the background, 24 for the region
        // buttons and 23 for the texts and pins.
        _background.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 25f);

        _asia = ButtonUIElement.CreateButton(null, "UITextures/WorldMap/World_Map_asia_down", "UITextures/WorldMap/World_Map_asia_lock");
        _europe = ButtonUIElement.CreateButton(null, "UITextures/WorldMap/World_Map_europe_down", "UITextures/WorldMap/World_Map_europe_lock");
        _egypt = ButtonUIElement.CreateButton(null, "UITextures/WorldMap/World_Map_egypt_down", "UITextures/WorldMap/World_Map_egypt_lock");
        _mayan = ButtonUIElement.CreateButton(null, "UITextures/WorldMap/World_Map_mayan_down", "UITextures/WorldMap/World_Map_mayan_lock");
        // Region textures are shown at three quarters of their pixel size: Asia's 1024 becomes 768
        // and the others' 512 becomes 384. The collision boundaries shrink by the same factor, so
        // Europe's 359 × 365 becomes 269.25 × 273.75.
        float scale = 0.75f;
        _asia.SetPixelDimensions(scale * 1024f, scale * 1024f);
        _europe.SetPixelDimensions(scale * 512f, scale * 512f);
        _egypt.SetPixelDimensions(scale * 512f, scale * 512f);
        _mayan.SetPixelDimensions(scale * 512f, scale * 512f);
        _asia.SetCustomCollisionBoundary(new Vector2(scale * 528.0f, scale * 325.0f), true);
        _europe.SetCustomCollisionBoundary(new Vector2(scale * 359.0f, scale * 365.0f), true);
        _egypt.SetCustomCollisionBoundary(new Vector2(scale * 528.0f, scale * 325.0f), true);
        _mayan.SetCustomCollisionBoundary(new Vector2(scale * 292.0f, scale * 344.0f), true);
        // Europe's y works out to 0.74.
        _europe.SetRelativeScreenPosition(new Vector2(0.473f, 0.250f + 0.490f), 24f);
        _egypt.SetRelativeScreenPosition(new Vector2(0.688f, 0.68f), 24f);
        _mayan.SetRelativeScreenPosition(new Vector2(0.338f, 0.415f), 24f);
        _asia.SetRelativeScreenPosition(new Vector2(0.56f, 0.455f), 24f);
        // Registering as a listener routes each region button's clicks to HandleUIEvent.
        _asia.AddListener(this);
        _europe.AddListener(this);
        _egypt.AddListener(this);
        _mayan.AddListener(this);

        // The texts go into the HUD containers created above; the friend pins are parented to the
        // map itself, not to a region's container.
        SetupBoastings();
        SetupProgress();
        SetupFriends();

        _egyptHUDContainer.SetCanBeHit(false);
        _europeHUDContainer.SetCanBeHit(false);
        _mayanHUDContainer.SetCanBeHit(false);
        _asiaHUDContainer.SetCanBeHit(false);

        // Egypt needs no beaten region: while it is locked it always gets a RegionUnlocker, and
        // its unlocked flag is saved at once, so the next Start loads it as unlocked.
        if (!_egyptUnlocked)
        {
            _egypt.SetButtonEnabled(false);
            _egyptHUDContainer.Hide();
            _egyptHUDContainer.SetCanBeShown(false);
            RegionUnlocker r = _egypt.gameObject.AddComponent<RegionUnlocker>();
            r.SetupWithRegion(_egypt, _egyptHUDContainer, new Vector2(0.68f, 0.71f));
            PlayerPrefs.SetInt("Egypt_unlocked", 1);
        }

        if (!_europeUnlocked)
        {
            _europe.SetButtonEnabled(false);
            _europeHUDContainer.Hide();
            _europeHUDContainer.SetCanBeShown(false);
            // Each later region is handed to a RegionUnlocker only when the previous region's
            // beaten key is 1, in the chain Egypt, Europe, Mayan, Asia. For example, Egypt_beat 1
            // with Europe_unlocked 0 leaves Europe disabled this time, adds the unlocker and
            // stores Europe_unlocked 1, so the next Start skips this block.
            if (PlayerPrefs.GetInt("Egypt_beat", 0) == 1)
            {
                RegionUnlocker r = _europe.gameObject.AddComponent<RegionUnlocker>();
                r.SetupWithRegion(_europe, _europeHUDContainer, new Vector2(0.51f, 0.71f));
                PlayerPrefs.SetInt("Europe_unlocked", 1);
            }
        }

        if (!_mayaUnlocked)
        {
            _mayan.SetButtonEnabled(false);
            _mayanHUDContainer.Hide();
            _mayanHUDContainer.SetCanBeShown(false);
            if (PlayerPrefs.GetInt("Europe_beat", 0) == 1)
            {
                RegionUnlocker r = _mayan.gameObject.AddComponent<RegionUnlocker>();
                r.SetupWithRegion(_mayan, _mayanHUDContainer, new Vector2(0.338f, 0.435f));
                PlayerPrefs.SetInt("Mayan_unlocked", 1);
            }
        }

        if (!_asiaUnlocked)
        {
            _asia.SetButtonEnabled(false);
            _asiaHUDContainer.Hide();
            _asiaHUDContainer.SetCanBeShown(false);
            if (PlayerPrefs.GetInt("Mayan_beat", 0) == 1)
            {
                RegionUnlocker r = _asia.gameObject.AddComponent<RegionUnlocker>();
                r.SetupWithRegion(_asia, _asiaHUDContainer, new Vector2(0.56f, 0.455f));
                PlayerPrefs.SetInt("Asia_unlocked", 1);
            }
        }


        //lets get the image to addchild so the alpha stuff propgates down
        _background.gameObject.transform.parent = this.transform;
        // The HUD containers were parented when created and the friend pins in CreatePinFor, so
        // after these lines every element built here sits under this map.
        _asia.gameObject.transform.parent = this.transform;
        _europe.gameObject.transform.parent = this.transform;
        _egypt.gameObject.transform.parent = this.transform;
        _mayan.gameObject.transform.parent = this.transform;

        // This runs only after all children are parented.
        CalculateContainerSettings();

        // Paired with RemoveListener in DoDestroy.
        GameStateManager.GetInstance().AddListener(this);

        Show();
    }

    public override void DoDestroy()
    {
        // Unregistering is skipped when no GameStateManager exists; base.DoDestroy runs either
        // way.
        if (GameStateManager.Exists())
        {
            GameStateManager.GetInstance().RemoveListener(this);
        }

        base.DoDestroy();
    }


    private void SetupBoastings()
    {
        // Each text shows the region's star count from StatsTracker over a fixed total: Europe 60,
        // Egypt 45, Mayan 75 and Asia 90.
        UITextElement europeBoastingText = UITextElement.CreateText(StatsTracker.GetInstance().GetEuropeStars() + "/60", "GRF", TEXT_SIZE, -1);
        UITextElement egyptBoastingText = UITextElement.CreateText(StatsTracker.GetInstance().GetEgyptStars() + "/45", "GRF", TEXT_SIZE, -1);
        UITextElement mayaBoastingText = UITextElement.CreateText(StatsTracker.GetInstance().GetMayaStars() + "/75", "GRF", TEXT_SIZE, -1);
        UITextElement asiaBoastingText = UITextElement.CreateText(StatsTracker.GetInstance().GetAsiaStars() + "/90", "GRF", TEXT_SIZE, -1);

        europeBoastingText.SetColor(Color.black);
        egyptBoastingText.SetColor(Color.black);
        mayaBoastingText.SetColor(Color.black);
        asiaBoastingText.SetColor(Color.black);

        //boost to move this over without changing all position values
        float offset = -0.001f;
        // The net offset is -0.014, so Europe's star text lands at x 0.451, y 0.675, and Mayan's
        // extra -0.01 puts its text at x 0.309.
        offset += -0.013f;

        europeBoastingText.SetRelativeScreenPosition(new Vector2(0.465f + offset, 0.250f + 0.425f), 23f);
        egyptBoastingText.SetRelativeScreenPosition(new Vector2(0.67f + offset, 0.69f), 23f);
        mayaBoastingText.SetRelativeScreenPosition(new Vector2(0.333f + offset - 0.01f, 0.43f), 23f);
        asiaBoastingText.SetRelativeScreenPosition(new Vector2(0.545f + offset, 0.41f), 23f);

        europeBoastingText.gameObject.transform.parent = _europeHUDContainer.transform;
        egyptBoastingText.gameObject.transform.parent = _egyptHUDContainer.transform;
        mayaBoastingText.gameObject.transform.parent = _mayanHUDContainer.transform;
        asiaBoastingText.gameObject.transform.parent = _asiaHUDContainer.transform;
    }

    private void SetupProgress()
    {
        // The {0:0%} format multiplies by 100 and rounds to a whole percent, so 0.456 shows as
        // 46%.
        UITextElement europeProgressText = UITextElement.CreateText(string.Format("{0:0%}", StatsTracker.GetInstance().GetEuropeProgress()), "GRF", TEXT_SIZE, -1);
        UITextElement egyptProgressText = UITextElement.CreateText(string.Format("{0:0%}", StatsTracker.GetInstance().GetEgyptProgress()), "GRF", TEXT_SIZE, -1);
        UITextElement mayaProgressText = UITextElement.CreateText(string.Format("{0:0%}", StatsTracker.GetInstance().GetMayaProgress()), "GRF", TEXT_SIZE, -1);
        UITextElement asiaProgressText = UITextElement.CreateText(string.Format("{0:0%}", StatsTracker.GetInstance().GetAsiaProgress()), "GRF", TEXT_SIZE, -1);

        europeProgressText.SetColor(Color.black);
        egyptProgressText.SetColor(Color.black);
        mayaProgressText.SetColor(Color.black);
        asiaProgressText.SetColor(Color.black);

        //boost to move this over without changing all position values
        float offset = 0.095f;
        // The net offset is 0.082, which places each progress text to the right of its star text:
        // Europe at x 0.542 against 0.451, and Mayan at 0.39 after its extra -0.02.
        offset += -0.013f;

        europeProgressText.SetRelativeScreenPosition(new Vector2(0.46f + offset, 0.250f + 0.425f), 23f);
        egyptProgressText.SetRelativeScreenPosition(new Vector2(0.665f + offset, 0.69f), 23f);
        mayaProgressText.SetRelativeScreenPosition(new Vector2(0.328f + offset - 0.02f, 0.43f), 23f);
        asiaProgressText.SetRelativeScreenPosition(new Vector2(0.54f + offset, 0.41f), 23f);

        // Each text goes into its region's HUD container, the one Start hides when that region is
        // locked.
        europeProgressText.gameObject.transform.parent = _europeHUDContainer.transform;
        egyptProgressText.gameObject.transform.parent = _egyptHUDContainer.transform;
        mayaProgressText.gameObject.transform.parent = _mayanHUDContainer.transform;
        asiaProgressText.gameObject.transform.parent = _asiaHUDContainer.transform;
    }

    private void SetupFriends()
    {
        // These region names match the strings passed to StartRegion in HandleUIEvent; a list is
        // kept for every region, even an empty one.
        _europeFriends = GameManager.GetCurrentUser().GetFriendsIn("Europe", null, null);
        _egyptFriends = GameManager.GetCurrentUser().GetFriendsIn("Egypt", null, null);
        _mayaFriends = GameManager.GetCurrentUser().GetFriendsIn("Mayan", null, null);
        _asiaFriends = GameManager.GetCurrentUser().GetFriendsIn("Asia", null, null);

        CreatePinFor(_europeFriends, new Vector2(0.4f, 0.75f));
        CreatePinFor(_egyptFriends, new Vector2(0.78f, 0.72f));
        CreatePinFor(_mayaFriends, new Vector2(0.305f, 0.55f));
        CreatePinFor(_asiaFriends, new Vector2(0.65f, 0.50f));
    }

    /// <summary>
    /// Creates a pin only for a non-empty list. The list becomes the button's pass-along data,
    /// which HandleUIEvent reads back from the click event and casts to List&lt;SocialUser&gt;.
    /// </summary>
    private void CreatePinFor(List<SocialUser> friendsForHere, Vector2 pos)
    {
        if (friendsForHere.Count > 0)
        {
            ButtonUIElement b = ButtonUIElement.CreateButton("UITextures/WorldMap/FriendPinWorldMapUp", "UITextures/WorldMap/FriendPinWorldMapDown", null);
            // The pin is 200 × 200 pixels but clickable only over a 75 × 200 area.
            b.SetPixelDimensions(200, 200);
            b.SetCustomCollisionBoundary(new Vector2(75.0f, 200.0f), true);
            b.SetRelativeScreenPosition(pos, 23f);
            b.SetDataToPassAlong(friendsForHere);
            b.gameObject.transform.parent = this.transform;

            b.AddListener(this);
        }
    }

    public void Init()
    {

    }

    /// <summary>
    /// Every StateChanged event is reported as handled, even when the new state is not world map
    /// mode; other event types return false.
    /// </summary>
    public bool HandleGameStateChange(GameStateEvent e)
    {
        GameStateEventType eventType = e.GetEventType();
        switch (eventType)
        {
            case GameStateEventType.StateChanged:
                // The event payload is cast straight to GameState, so StateChanged events must
                // carry one.
                GameStateManager.GameState state = (GameStateManager.GameState)e.GetObject();
                if (state == GameStateManager.GameState.worldMapMode) //scene regions
                {
                    NotificationManager.GetInstance().ShowNextNotification();
                }
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only ButtonClicked is handled. A click from one of the four region buttons starts that
    /// region and returns true. Any other clicked source is taken to be a friend pin: its payload
    /// is cast to a friend list for a new FriendPopup, and false is returned.
    /// </summary>
    public bool HandleUIEvent(UIEvent e)
    {
        UIEventType eventType = e.GetEventType();

        switch (eventType)
        {
            case UIEventType.ButtonClicked:

                if (e.GetSource() == _asia)
                {
                    GameStateManager.GetInstance().StartRegion("Asia");
                    return true;
                }
                else if (e.GetSource() == _egypt)
                {
                    GameStateManager.GetInstance().StartRegion("Egypt");
                    return true;
                }
                else if (e.GetSource() == _europe)
                {
                    GameStateManager.GetInstance().StartRegion("Europe");
                    return true;
                }
                else if (e.GetSource() == _mayan)
                {
                    GameStateManager.GetInstance().StartRegion("Mayan");
                    return true;
                }
                else
                {
                    FriendPopup popup = FriendPopup.CreateInstance();
                    popup.AddFriends((List<SocialUser>)e.GetObject());
                }
               
                break;
        }
        return false;
    }

    private void Update()
    {
    }
}
