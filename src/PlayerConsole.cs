/*
 * Developer panel for editing the current player's stats while playing. CreateInstance
 * instantiates the console prefab and initializes it. InitializeElement lays out eight labeled
 * text areas in a two-column grid, plus a close button, and all of them report to HandleUIEvent.
 * When a text area is committed, its text is parsed and written straight to the current player's
 * PlayerData or CharacterMovement, so each edit applies immediately with no confirm step. Hiding
 * the console shows the cheat console.
 */
using UnityEngine;

/// <summary>
/// Player console lets the player (devs) modify their stats in-game.
/// </summary>
[AddComponentMenu("UI/Player Console")]
public class PlayerConsole : UIContainer, IUIHandler
{
    //Components
    private UITextElement _info;
    private ButtonUIElement _returnButton;
    private UITextArea _playerLevel;
    private UITextArea _playerHealth;
    private UITextArea _playerGold;
    private UITextArea _playerCrystals;
    private UITextArea _playerPotions;
    private UITextArea _playerXP;
    private UITextArea _playerSpeed;
    private UITextArea _playerAcceleration;

    #region Constructors
    public PlayerConsole()
        : base()
    { }
    #endregion

    #region Factory Method
    public static PlayerConsole CreateInstance()
    {
        GameObject consoleObject = Object.Instantiate(AssetLoader.Load("UI/PlayerConsole", typeof(GameObject))) as GameObject;
        PlayerConsole playerConsole = consoleObject.GetComponent<PlayerConsole>();
        playerConsole.Initialize();

        return playerConsole;
    }
    #endregion

    #region IUIContainer Implementation
    public void Init() { }
    /// <summary>
    /// Overrides the base hide step without calling base.DoHide().
    /// </summary>
    protected override void DoHide()
    {
        //Show the cheat console when the player console is hidden.
        CheatConsole.GetInstance().Show();
    }
    #endregion

    #region Abstract Method Implementation
    protected override void InitializeElement()
    {
        UITextElement title = UITextElement.CreateText("Player Console", "GRF", 64.0f);
        title.SetColor(Color.black);
        title.SetRelativeScreenPosition(new Vector2(0.28f, 0.75f), 0.5f);

        _info = UITextElement.CreateText(string.Empty, "GRF", 32.0f);
        _info.SetColor(Color.black);
        _info.SetRelativeScreenPosition(new Vector2(0.75f, 0.25f), 0.5f);

        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkPanelBackground");
        background.SetToFullScreen(2.0f);

        // The grid uses x 0.33 and 0.66 for the columns and y from 0.6 down to 0.3, in steps of
        // 0.1, for the rows. Level, XP, Health and Speed are on the left; Gold, Crystals, Potions
        // and Acceleration are on the right.
        _playerLevel = UITextArea.CreateTextArea("Level", true);
        _playerLevel.SetRelativeScreenPosition(new Vector2(0.33f, 0.6f), 0.25f);
        _playerLevel.AddListener(this);

        _playerXP = UITextArea.CreateTextArea("XP", true);
        _playerXP.SetRelativeScreenPosition(new Vector2(0.33f, 0.5f), 0.25f);
        _playerXP.AddListener(this);

        _playerHealth = UITextArea.CreateTextArea("Health", true);
        _playerHealth.SetRelativeScreenPosition(new Vector2(0.33f, 0.4f), 0.25f);
        _playerHealth.AddListener(this);

        _playerGold = UITextArea.CreateTextArea("Gold", true);
        _playerGold.SetRelativeScreenPosition(new Vector2(0.66f, 0.6f), 0.25f);
        _playerGold.AddListener(this);

        _playerCrystals = UITextArea.CreateTextArea("Crystals", true);
        _playerCrystals.SetRelativeScreenPosition(new Vector2(0.66f, 0.5f), 0.25f);
        _playerCrystals.AddListener(this);

        _playerPotions = UITextArea.CreateTextArea("Potions", true);
        _playerPotions.SetRelativeScreenPosition(new Vector2(0.66f, 0.4f), 0.25f);
        _playerPotions.AddListener(this);

        _playerSpeed = UITextArea.CreateTextArea("Speed", true);
        _playerSpeed.SetRelativeScreenPosition(new Vector2(0.33f, 0.3f), 0.25f);
        _playerSpeed.AddListener(this);

        _playerAcceleration = UITextArea.CreateTextArea("Acceleration", true);
        _playerAcceleration.SetRelativeScreenPosition(new Vector2(0.66f, 0.3f), 0.25f);
        _playerAcceleration.AddListener(this);

        // Close button in the top-right corner. Its click is the only event that destroys the
        // console.
        _returnButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down", null);
        _returnButton.AddListener(this);
        _returnButton.SetPixelDimensions(128, 128);
        _returnButton.SetRelativeScreenPosition(new Vector2(0.85f, 0.85f), 0.5f);

        background.gameObject.transform.parent = transform;
        title.gameObject.transform.parent = transform;
        _info.gameObject.transform.parent = transform;
        _returnButton.gameObject.transform.parent = transform;
        _playerLevel.gameObject.transform.parent = transform;
        _playerHealth.gameObject.transform.parent = transform;
        _playerGold.gameObject.transform.parent = transform;
        _playerCrystals.gameObject.transform.parent = transform;
        _playerPotions.gameObject.transform.parent = transform;
        _playerXP.gameObject.transform.parent = transform;
        _playerSpeed.transform.parent = transform;
        _playerAcceleration.transform.parent = transform;
        
        // Runs only after every child has been parented under this container.
        CalculateContainerSettings();
    }
    #endregion

    #region IUIHandler Implementation
    public bool HandleUIEvent(UIEvent e)
    {
        switch (e.GetEventType())
        {
            // Any click other than the close button only clears the info line, then falls through
            // to return false.
            case UIEventType.ButtonClicked:
                if (e.GetSource() == _returnButton)
                {
                    DestroyElement();
                    return true;
                }

                _info.SetText(string.Empty);
                break;
            case UIEventType.TextAreaSet:
                // The event payload is the committed text, cast directly to string. The source is
                // matched by reference against each text-area field in turn.
                string text = (string)e.GetObject();
                if (e.GetSource() == _playerLevel)
                {
                    // int.Parse throws on empty or non-numeric text; the setter is then never
                    // reached and the player keeps the old value. Example: "12" sets level 12.
                    int level = int.Parse(text);
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.SetLevel(level);
                }
                else if (e.GetSource() == _playerXP)
                {
                    int experience = int.Parse(text);
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.SetExperience(experience);
                }
                else if (e.GetSource() == _playerHealth)
                {
                    int health = int.Parse(text);
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.SetHealth(health);
                }
                else if (e.GetSource() == _playerGold)
                {
                    // Gold, crystals and potions all go through SetItemQuantity with their
                    // ItemType. Example: typing 250 here calls SetItemQuantity(ItemType.Gold,
                    // 250).
                    int gold = int.Parse(text);
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.SetItemQuantity(ItemType.Gold, gold);
                }
                else if (e.GetSource() == _playerCrystals)
                {
                    int crystals = int.Parse(text);
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.SetItemQuantity(ItemType.Crystal, crystals);
                }
                else if (e.GetSource() == _playerPotions)
                {
                    int potions = int.Parse(text);
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.SetItemQuantity(ItemType.Potion, potions);
                }
                else if (e.GetSource() == _playerSpeed)
                {
                    // Speed and acceleration are parsed as floats and written directly to fields
                    // of the CharacterMovement component on the player's GameObject. That
                    // component must be present for these writes to succeed.
                    float speed = float.Parse(text);
                    CharacterMovement player = GameManager.GetCurrentPlayer().GetComponent<CharacterMovement>();
                    player.maximumMoveSpeed = speed;
                }
                else if (e.GetSource() == _playerAcceleration)
                {
                    float acceleration = float.Parse(text);
                    CharacterMovement player = GameManager.GetCurrentPlayer().GetComponent<CharacterMovement>();
                    player.accelerationRate = acceleration;
                }
                break;
        }

        // Text-area commits and non-close clicks both return false; only the close-button path
        // returns true.
        return false;
    }
    #endregion
}
