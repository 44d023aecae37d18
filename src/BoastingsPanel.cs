/*
 * Lets the player pick which wagers to stake before a maze level starts. CreateInstance
 * instantiates the prefab, and Initialize builds the parts that never change: background, close,
 * leaderboard and OK buttons, and the title. LaunchLevel must then be called to fill a fresh
 * vertical scroller with one BoastingDisplay per boasting of the given level and to show the
 * panel. Clicking a display toggles its highlight and adds its wager to _totalWager or takes it
 * off; a pick the player's gold cannot cover is refused, and a gold conversion is offered instead.
 * The OK button passes every display's boasting and highlight state to BoastingManager, deducts
 * the total wager in gold and starts the maze scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The panel for selecting wagers before a quest.
/// </summary>
public class BoastingsPanel : UIContainer, IUIHandler
{
    /// <summary>
    /// Played through the panel's audio source when a wager is picked, dropped, or refused for lack
    /// of gold; no clip is assigned in this code.
    /// </summary>
    public AudioClip _boastingAcceptedClip;
    public AudioClip _boastingRejectedClip;
    public AudioClip _notEnoughGoldClip;
    
    /// <summary>
    /// Rebuilt on every LaunchLevel call, and the previous scroller's game object is destroyed
    /// first.
    /// </summary>
    private VerticalScroll _boastingContainer;
    
    private ButtonUIElement _returnButton;
    private ButtonUIElement _goButton;
    private ButtonUIElement _leaderboardButton;
    private UITextElement _goText;

    private UITextElement _title;
    private UITextElement _description;
    private UITextElement _lootDescription;

    /// <summary>
    /// Boastings of the level passed to LaunchLevel; null before the first launch and whenever the
    /// level returns none.
    /// </summary>
    private List<Boasting> _boastings;
    /// <summary>
    /// One display per entry of _boastings, in the same order, numbered from 1.
    /// </summary>
    private List<BoastingDisplay> _boastingDisplays;

    private MazeLevel _mazeLevel;

    /// <summary>
    /// Sum of the wager amounts of the highlighted displays. Reset to zero on each launch and only
    /// deducted from gold when OK is pressed.
    /// </summary>
    private int _totalWager;

    #region Init

    /// <summary>
    /// Loads and instantiates the prefab, then Initialize, which runs InitializeElement to build
    /// the fixed UI. The panel is not shown here; LaunchLevel shows it.
    /// </summary>
    public static BoastingsPanel CreateInstance()
    {
        GameObject prefab = AssetLoader.Load("UI/BoastingsPanel", typeof(GameObject)) as GameObject;
        GameObject object3D = GameObject.Instantiate(prefab) as GameObject;
        BoastingsPanel container = object3D.GetComponent<BoastingsPanel>();
        container.Initialize();

        return container;
    }

    public void Init()
    {
    }
    /// <summary>
    /// Sets the popup flag, clears the level data, then builds the level-independent elements.
    /// </summary>
    protected override void InitializeElement()
    {
        _shouldPopup = true;
        ResetData();
        SetupUI();
    }

    #endregion

    #region Draw

    /// <summary>
    /// Initialize the member fields to default values.
    /// </summary>
    private void ResetData()
    {
        // Only the boasting list is cleared; the display list, the scroller and the wager total
        // are set up per level in LaunchLevel.
        _boastings = null;
    }

    /// <summary>
    /// Setup the UI components.
    /// </summary>
    private void SetupUI()
    {
        // Every element created here is parented to the panel at the end, so it moves with the
        // panel and goes with it when the panel is destroyed.
        UI3DIcon boastingSelectionBackground = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingSelectionPanel");
        boastingSelectionBackground.SetToFullScreen(1f, true, false);

        _returnButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down", null);
        _returnButton.AddListener(this);
        _returnButton.SetPixelDimensions(128.0f, 128.0f);
        _returnButton.SetRelativeScreenPosition(new Vector2(0.95f, 0.85f), 0.5f);

        _leaderboardButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down", null);
        _leaderboardButton.AddListener(this);
        _leaderboardButton.SetPixelDimensions(400f, 100f);
        _leaderboardButton.SetLabel("Leaderboard   -", "GRF", 42, Color.black);
        _leaderboardButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.24f), 0.5f);

        UI3DIcon openFeintIcon = UI3DIcon.Create3DIcon("UITextures/Social/OpenfeintIcon");
        openFeintIcon.SetPixelDimensions(60f, 60f);
        openFeintIcon.SetRelativeScreenPosition(new Vector2(0.59f, 0.243f), 0.4f);
        // Not hittable, so it takes no clicks; it sits over the right part of the leaderboard
        // button, beside its label.
        openFeintIcon.SetCanBeHit(false);
        openFeintIcon.transform.parent = this.transform;

        _goButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
        _goButton.AddListener(this);
        _goButton.SetPixelDimensions(256.0f, 128.0f);
        _goButton.SetRelativeScreenPosition(new Vector2(0.85f, 0.23f), 0.5f);

        _goText = UITextElement.CreateText("OK", "GRF", 62, -1);
        _goText.SetColor(Color.white);
        _goText.SetRelativeScreenPosition(new Vector2(0.85f, 0.22f), 0.25f);

        _title = UITextElement.CreateText(string.Empty, "GRF", 61, -1);
        _title.SetRelativeScreenPosition(new Vector2(0.5f, 0.8f), 0.5f);
        _title.SetText("Select Your Wagers");
        _title.SetColor(Color.black);

        boastingSelectionBackground.gameObject.transform.parent = this.transform;
        _returnButton.gameObject.transform.parent = this.transform;
        _leaderboardButton.transform.parent = this.transform;
        _goButton.gameObject.transform.parent = this.transform;
        _goText.gameObject.transform.parent = this.transform;
        _title.gameObject.transform.parent = this.transform;
    }

    /// <summary>
    /// Creates a display, initializes it with its boasting, level and 1-based number, and registers
    /// the panel as its listener so its MouseUp events reach HandleUIEvent. Needs
    /// _boastingContainer and _boastingDisplays to exist already, which LaunchLevel makes sure of
    /// before calling it.
    /// </summary>
    protected BoastingDisplay CreateBoastingDisplay(Boasting boasting, MazeLevel level, int boastingNum)
    {
        BoastingDisplay display = BoastingDisplay.CreateBoastingDisplay();
        display.InitializeWithBoasting(boasting, level, boastingNum);
        display.SetRelativeScreenPosition(Vector2.zero, 0.0f);
        display.AddListener(this);
        _boastingContainer.AddElement(display);
        _boastingDisplays.Add(display);
        return display;
    }

    public void LaunchLevel(MazeLevel level)
    {
        // Per-level state is reset first, so the panel can be launched again for another level.
        _totalWager = 0;
        _mazeLevel = level;
        _boastings = level.GetBoastings();
        if(_boastingDisplays != null)
        {
            _boastingDisplays.Clear();
        }
        _boastingDisplays = new List<BoastingDisplay>();

        // A level without boastings is only logged; the panel still opens with an empty scroller
        // and OK still starts the maze.
        if (_boastings == null)
        {
            Debug.Log("NO BOASTINGS");
        }

        if(_boastingContainer != null)
        {
            Destroy(_boastingContainer.gameObject);
        }


        _boastingContainer = VerticalScroll.CreateScroller(-0.02f, 0.5f, true);
        _boastingContainer.gameObject.transform.parent = this.transform;

        // Display numbers start at 1: three boastings are numbered 1, 2 and 3.
        int count = 1;
        if (_boastings != null)
        {
            foreach (Boasting boasting in _boastings)
            {
                CreateBoastingDisplay(boasting, _mazeLevel, count);
                count++;
            }
        }

        _boastingContainer.SetRelativeScreenPosition(
                            new Vector2(0.48f, 0.68f),
                            0.1f);

        SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 10.0f);
        Show();
    }
    
    #endregion
    
    #region ButtonListener
    /// <summary>
    /// Handles the UI events, called automatically.
    /// </summary>
    /// <param name="e">The UI event.</param>
    public bool HandleUIEvent(UIEvent e)
    {
        // Returns true when the event was consumed here, and false otherwise.
        UIEventType type = e.GetEventType();

        switch (type)
        {
            case UIEventType.ButtonClicked:
                {
                    if (e.GetSource() == _returnButton)
                    {
                        DestroyElement();
                        return true;
                    }
                    
                    else if (e.GetSource() == _leaderboardButton)
                    {
                        // The leaderboard id is looked up by the current level's scene name, so
                        // LaunchLevel must have run first.
                        OpenFeint.LaunchDashboardWithLeaderboardID(MazeLeaderboardID.id[_mazeLevel._sceneName]);
                        return false;
                    }
                    
                    else if (e.GetSource() == _goButton)
                    {
                        // Hides the OK button before starting, then clears the manager's boastings
                        // and registers every display with its highlight flag, so unpicked wagers
                        // are passed on as not chosen.
                        _goButton.Hide();
                        BoastingManager.GetInstance().ResetBoastings();
                        if (_boastings != null &&
                            _boastings.Count > 0)
                        {
                            foreach (BoastingDisplay display in _boastingDisplays)
                            {
                                BoastingManager.GetInstance().AddBoasting(display.GetBoasting(), display.IsHighlighted());
                            }
                        }
                        
                        // Gold is deducted once, as the total, and only when something was picked;
                        // affordability was checked at pick time, not again here.
                        if(_totalWager > 0)
                        {
                            GameManager.GetCurrentPlayer().DecrementItem(ItemType.Gold, _totalWager);
                        }

                        
                        GameStateManager.GetInstance().StartMaze(_mazeLevel._sceneName);
                        return true;
                    }

                    break;
                }
            case UIEventType.MouseUp:
                {
                    // Finds the display that sent the mouse-up and toggles its selection.
                    foreach(BoastingDisplay display in _boastingDisplays)
                    {
                        if(e.GetSource() == display)
                        {
                            Boasting boasting = display.GetBoasting();
                            if(!display.IsHighlighted())
                            {
                                // Checks the running total plus this wager against current gold.
                                // With 100 gold and 60 already picked, a wager of 50 needs 110 and
                                // is refused, while a wager of 40 needs exactly 100 and is
                                // accepted, raising the total to 100.
                                if(GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) >= _totalWager + boasting._wagerAmount)
                                {
                                    _totalWager += boasting._wagerAmount;
                                    this.audio.PlayOneShot(_boastingAcceptedClip);
                                    display.Highlight();
                                }
                                else
                                {
                                    this.audio.PlayOneShot(_notEnoughGoldClip);
                                    // The panel listens to the message box, so its answer comes
                                    // back as MessageBoxAnswered below. The display stays
                                    // unhighlighted.
                                    MessageBox messageBox = MessageBox.CreateMessageBox("You don't have enough gold. Buy more?", "Yes", "No");
                                    messageBox.SetYesEnabled(true);
                                    messageBox.AddListener(this);
                                }
                            }
                            else
                            {
                                // Only highlighted wagers were added, so taking one off cannot
                                // push the total below zero.
                                _totalWager -= boasting._wagerAmount;
                                this.audio.PlayOneShot(_boastingRejectedClip);
                                display.Unhighlight();
                            }
                            
                            // Consumed whether the pick was accepted, refused or dropped.
                            return true;
                        }
                    }
                    break;
                }
            case UIEventType.MessageBoxAnswered:
                {
                    // A yes answer opens a crystal-to-gold conversion panel; a no answer reports
                    // that the player declined the gold purchase. Both fall through and return
                    // false.
                    if((bool)e.GetObject() == true)
                    {
                        CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToGold, 1);
                    }
                    else
                    {
                        ReportingManager.GetInstance().SendPlayerDeclinesPurchaseMessage("Gold", "conversion");
                    }
                    
                    break;
                }
        }

        return false;
    }
    #endregion
}
