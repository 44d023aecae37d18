/*
 * Builds and maintains the player's HUD: avatar, health bar, XP bar, level number, potion count
 * and a potion button. GetInstance finds or loads one panel and initializes it; InitializeElement
 * then lays out the child elements and subscribes the panel to the current player's character
 * events and to game-state events. Character events copy values into a GUICharacter snapshot, and
 * UpdateUI pushes that snapshot into the bars and texts. A level-up is shown after a delay: the XP
 * bar flashes at zero for _newLevelDelay seconds, then Update applies the new level and spawns
 * level-up effects. Game-state changes add or remove fade and HUD-hiding components.
 */
using UnityEngine;

[AddComponentMenu("UI/Player Panel")]
public class PlayerPanel : UIContainer, ICharacterHandler, IGameStateHandler, IUIHandler {
    /// <summary>
    /// Cached by GetInstance, the only place in this class that assigns it.
    /// </summary>
    private static PlayerPanel _instance;

    private GUICharacter _guiCharacter;

    private UI3DIcon _healthBackground;
    private MaskedTexture _healthTexture;

    private UI3DIcon _avatarBackground;
    private ButtonUIElement _avatarImage;

    private UI3DIcon _levelBackground;

    private UI3DIcon _experienceBackground;
    private MaskedTexture _experienceTexture;

    private ButtonUIElement _potionButton;
    private ButtonUIElement _potionTexture;

    private UITextElement _potionText;
    private UITextElement _playerLevel;

    /// <summary>
    /// Flash effect spawned on LevelChangedByXP and destroyed by Update when the level-up timer
    /// runs out.
    /// </summary>
    private GameObject _levelUpFlash;

    public GUIStyle _levelStyle;
    /// <summary>
    /// Seconds between a LevelChangedByXP event and showing the new level; _currentTime counts this
    /// down, and while it is positive UpdateCharacter leaves the XP snapshot untouched.
    /// </summary>
    public float _newLevelDelay;
    private float _currentTime;

    /// <summary>
    /// Set when the level-up timer expires and cleared only once Update runs in maze or region
    /// mode, so the level-up effects wait until one of those states.
    /// </summary>
    private bool _leveledUp = false;

    /// <summary>
    /// Searches the scene first, then loads the prefab; Initialize is called only on the call that
    /// finds _instance null, whichever way the panel was found.
    /// </summary>
    public static PlayerPanel GetInstance() {
        if(_instance == null) {
            _instance = (PlayerPanel)FindObjectOfType(typeof(PlayerPanel));
            if(_instance == null) {
                GameObject panelGameObject = (GameObject)Instantiate(AssetLoader.Load("UI/PlayerPanel", typeof(GameObject)));
                _instance = panelGameObject.GetComponent<PlayerPanel>();
            }
            
            _instance.Initialize();
        }
        return _instance;
    }

    /// <summary>
    /// Does not search the scene, so it returns false for a panel in the scene that GetInstance has
    /// never cached.
    /// </summary>
    public static bool Exists() {
        return _instance != null;
    }

    protected override void InitializeElement() {
        SetupUI();
        // Keeps the HUD alive across scene loads so the cached instance stays valid.
        DontDestroyOnLoad(gameObject);
    }

    public void Init() { }

    /// <summary>
    /// Exposes the avatar button, which this class creates without adding itself as a listener.
    /// </summary>
    public ButtonUIElement GetPlayerPanelButton() {
        return _avatarImage;
    }
    private void SetupUI() {
        // The snapshot must exist and be filled before the UpdateUI call at the end of this method
        // reads it.
        _guiCharacter = ScriptableObject.CreateInstance<GUICharacter>();
        FillGUICharacter(GameManager.GetCurrentPlayer());

        _healthBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Player/PlayerHealth_bg");
        _healthTexture = MaskedTexture.CreateMaskedTexture("UITextures/HUD/Player/PlayerHealth_bar");

        _avatarBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Player/PlayerIcon_bg");
        _avatarImage = ButtonUIElement.CreateButton("UITextures/HUD/Player/PlayerIcon_Base", null, null);

        _potionButton = ButtonUIElement.CreateButton("UITextures/HUD/Player/PotionButton", "UITextures/HUD/Player/PotionButtonPress", null);
        _potionTexture = ButtonUIElement.CreateButton("UITextures/HUD/Resource/Resource_Potion", null, null);
        // Starts at "0" and is overwritten with the real count by UpdateUI.
        _potionText = UITextElement.CreateText("0", "GRF", 40, -1);
        // Excludes the count text from hit testing so it does not take clicks meant for the icons
        // under it.
        _potionText.SetCanBeHit(false);
        // Clicks on the potion icon reach HandleUIEvent, where they can open the gold-to-potion
        // conversion panel.
        _potionTexture.AddListener(this);
        _potionTexture.SetCustomRelativeCollisionBoundary(new Vector2(0.1f, 0.05f), true);
        _levelBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Player/PlayerLevel");

        _experienceBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Player/XP_bg");
        _experienceTexture = MaskedTexture.CreateMaskedTexture("UITextures/HUD/Player/XP_bar");
            
        _playerLevel = UITextElement.CreateText(string.Empty, "GRF", 40, -1);

        // Every element is parented to the panel before CalculateContainerSettings runs, so the
        // container settings take all of them into account.
        _healthBackground.transform.parent = gameObject.transform;
        _healthTexture.transform.parent = gameObject.transform;
        _avatarBackground.transform.parent = gameObject.transform;
        _avatarImage.transform.parent = gameObject.transform;
        _potionButton.transform.parent = gameObject.transform;
        _potionTexture.transform.parent = gameObject.transform;
        _potionText.transform.parent = gameObject.transform;
        _levelBackground.transform.parent = gameObject.transform;
        _experienceBackground.transform.parent = gameObject.transform;
        _experienceTexture.transform.parent = gameObject.transform;
        _playerLevel.transform.parent = gameObject.transform;

        // Positions are fractions of the screen; the panel's elements sit roughly between x 0.05
        // and 0.36 and y 0.9 and 0.97, near one screen edge.
        _avatarBackground.SetRelativeScreenPosition(new Vector2(0.05f, 0.93f), 0.02f);
        _avatarImage.SetRelativeScreenPosition(new Vector2(0.05f, 0.93f), 0.01f);

        _potionButton.SetRelativeScreenPosition(new Vector2(0.31f, 0.93f), 0.01f);
        _potionTexture.SetRelativeScreenPosition(new Vector2(0.33f, 0.94f), 1f);
        _potionText.SetRelativeScreenPosition(new Vector2(0.36f, 0.93f), 0.25f);

        _healthBackground.SetRelativeScreenPosition(new Vector2(0.175f, 0.97f), 0.01f);
        _healthTexture.SetRelativeScreenPosition(new Vector2(0.175f, 0.97f), 0.02f);

        _levelBackground.SetRelativeScreenPosition(new Vector2(0.115f, 0.91f), 0.02f);
        _experienceBackground.SetRelativeScreenPosition(new Vector2(0.19f, 0.91f), 0.02f);
        _experienceTexture.SetRelativeScreenPosition(new Vector2(0.1935f, 0.91f), 0.01f);
        _playerLevel.SetRelativeScreenPosition(new Vector2(0.114f, 0.905f), 0.01f);
        _playerLevel.SetColor(Color.black);
        _potionText.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Right);
        _potionText.SetColor(Color.white);

        _healthBackground.SetPixelDimensions(256, 64);
        _healthTexture.SetPixelDimensions(256, 64);

        _avatarBackground.SetPixelDimensions(128, 128);
        _avatarImage.SetPixelDimensions(128, 128);

        _potionButton.SetPixelDimensions(128, 128);
        _potionTexture.SetPixelDimensions(256, 128);
        _levelBackground.SetPixelDimensions(64, 64);

        _experienceBackground.SetPixelDimensions(256, 64);
        _experienceTexture.SetPixelDimensions(256, 64);

        // These fields are set before Setup is called; later, SetCurrentSize receives the 0 to 1
        // fractions from the snapshot, mapped onto -0.81 to -0.21 for XP and -0.9 to -0.1 for
        // health.
        _experienceTexture._unmask = true;
        _experienceTexture._minSize = -0.81f;
        _experienceTexture._maxSize = -0.21f;
        _experienceTexture.Setup();

        _healthTexture._unmask = true;
        _healthTexture._minSize = -0.9f;
        _healthTexture._maxSize = -0.1f;
        _healthTexture.Setup();

        CalculateContainerSettings();

        _potionButton.AddListener(this);
        // Hidden at start; it is shown later only when the player has potions and health below
        // full.
        _potionButton.Hide();

        // The player's subject is initialized before this panel registers as a persistent listener
        // on it.
        GameManager.GetCurrentPlayer().InitializeSubject();
        GameManager.GetCurrentPlayer().AddListenerPersistent(this);
        GameStateManager.GetInstance().AddListenerImmediate(this);

        // Draws the snapshot filled at the top of this method.
        UpdateUI();
    }

    /// <summary>
    /// Copies the player's values into the snapshot; combatLevel and level both come from GetLevel.
    /// </summary>
    private void FillGUICharacter(PlayerData realChar) {

        _guiCharacter.characterName = realChar._characterName;
        _guiCharacter.characterIcon = realChar._characterIcon;
        _guiCharacter.healthLevel = realChar.GetHealthPercentage();
        _guiCharacter.level = realChar.GetLevel();
        _guiCharacter.experiencePoints = realChar.GetXPpercentage();
        _guiCharacter.combatLevel = realChar.GetLevel();
        _guiCharacter.potions = realChar.GetItemCount(ItemType.Potion);
        // Shows the button only if the player has a potion, health is below full and the panel is
        // showing.
        if(realChar.GetItemCount(ItemType.Potion) > 0 &&
            _guiCharacter.healthLevel < 1 && IsShowing()) {
            _potionButton.Show();
        }

    }

    /// <summary>
    /// Stores the new health, spawns a loss effect if health dropped, refreshes XP unless a
    /// level-up is pending, decides potion-button visibility, then redraws.
    /// </summary>
    private void UpdateCharacter(PlayerData character) {
        float oldHealth = _guiCharacter.healthLevel;
        _guiCharacter.healthLevel = character.GetHealthPercentage();

        if (oldHealth > _guiCharacter.healthLevel) {
            Vector2 dim = _healthBackground.GetRelativeScreenDimensions();
            Vector2 pos = _healthBackground.GetRelativeScreenPosition();
            // Moves x from the centre to the filled end of the bar: with a background 0.2 wide at
            // x 0.175 and health 0.5, x becomes 0.175 - 0.1 + 0.1 = 0.175.
            pos.x -= dim.x * 0.5f;
            pos.x += dim.x * _guiCharacter.healthLevel;
            Vector3 newPos = UICamera.GetInstance().ConvertRelativeToWorldPosition(pos, 0.005f);
            Object.Instantiate(AssetLoader.Load("Effects/hp_loss_UI", typeof(GameObject)), newPos, Quaternion.identity);
        }

        // While the level-up timer runs, XP stays at the zero set by LevelChangedByXP so the bar
        // remains empty during the flash.
        if(_currentTime <= 0f)
            _guiCharacter.experiencePoints = character.GetXPpercentage();
        
        // Unlike the ItemQtyChanged path, this check does not look at IsShowing.
        if(character.GetHealthPercentage() >= 1) {
            _potionButton.Hide();
        } else if(character.GetItemCount(ItemType.Potion) > 0) {
            _potionButton.Show();
        }

        UpdateUI();
    }

    /// <summary>
    /// Writes all four visuals from the snapshot; counts and level become text by string
    /// concatenation.
    /// </summary>
    private void UpdateUI() {
        _healthTexture.SetCurrentSize(_guiCharacter.healthLevel);
        _experienceTexture.SetCurrentSize(_guiCharacter.experiencePoints);
        _potionText.SetText("" + _guiCharacter.potions);
        _playerLevel.SetText("" + _guiCharacter.level);
    }

    /// <summary>
    /// Decides the potion button afresh when the panel appears, since ItemQtyChanged updates only
    /// the count while the panel is hidden.
    /// </summary>
    protected override void DoShow() {
        if(_guiCharacter.potions > 0 && _guiCharacter.healthLevel < 1) {
            _potionButton.Show();
        } else {
            _potionButton.Hide();
        }
    }

    protected override void DoHide() { }

    /// <summary>
    /// Counts the level-up timer down each frame; with a 1.5 second delay at 60 frames per second
    /// it expires after about 90 frames, then applies the real level and XP, removes the flash and
    /// marks the level-up for its effects.
    /// </summary>
    public void Update() {
        if(_currentTime > 0f) {
            _currentTime -= Time.deltaTime;
            if(_currentTime <= 0f) {
                _guiCharacter.level = GameManager.GetCurrentPlayer().GetLevel();
                Destroy(_levelUpFlash);
                _leveledUp = true;
                Debug.Log("Updating player level from timer");
                _guiCharacter.experiencePoints = GameManager.GetCurrentPlayer().GetXPpercentage();
                UpdateUI();
            }
        }

        // Outside maze and region mode nothing is spawned and the flag stays set until the game
        // enters one of them.
        if(_leveledUp) {
            if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode ||
               GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode) {
                (Instantiate(AssetLoader.Load("Effects/LevelUpEffect", typeof(GameObject)),
                    GameManager.GetCurrentPlayer().transform.position + Vector3.up,
                    Quaternion.identity) as GameObject).transform.parent = GameManager.GetCurrentPlayer().transform;

                // In region mode the icon is placed 2 up and 2 forward and left unparented; in
                // maze mode it sits 5 up and follows the player as a child.
                if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode) {
                    Instantiate(AssetLoader.Load("FeedbackIcons/LevelUpIcon", typeof(GameObject)),
                        GameManager.GetCurrentPlayer().transform.position + Vector3.up *2 + Vector3.forward * 2,
                        new Quaternion(0,180f,0,1));
                } else {
                    (Instantiate(AssetLoader.Load("FeedbackIcons/LevelUpIcon", typeof(GameObject)),
                        GameManager.GetCurrentPlayer().transform.position + Vector3.up *5,
                        new Quaternion(0, 180, 0, 1)) as GameObject).transform.parent = GameManager.GetCurrentPlayer().transform;
                }
                _leveledUp = false;
            }
        }
        
    }

    #region IEventListener implementation

    /// <summary>
    /// Handles the character event.
    /// </summary>
    /// <returns><c>true</c>, if character event was handled, <c>false</c> otherwise.</returns>
    /// <param name="e">The character event.</param>
    public bool HandleCharacterEvent (CharacterEvent e) {
        // Health and XP changes share one path; the event source is cast to PlayerData.
        switch( e.GetEventType() ) {
            case CharacterEventType.HealthChanged:
            case CharacterEventType.XPChanged:
                UpdateCharacter((PlayerData)e.GetSource());
                return true;

            case CharacterEventType.LevelChangedByXP:
                // Starts the delay, places the flash on the XP background and zeroes the XP
                // snapshot; the zero is drawn at the next UpdateUI call, since UpdateCharacter
                // leaves XP alone while the timer runs.
                _currentTime = _newLevelDelay;
                _levelUpFlash = Instantiate(
                    AssetLoader.Load("Textures/UITextures/HUD/Player/XPBarFlashEffect", typeof(GameObject))) as GameObject;
                _levelUpFlash.transform.position = _experienceBackground.transform.position;
                _guiCharacter.experiencePoints = 0f;
                return true;

            // Acknowledged without changing the panel.
            case CharacterEventType.IconChanged:
                return true;
            case CharacterEventType.ItemQtyChanged:
                // The event object carries the item type as a boxed int.
                ItemType type = (ItemType)((int)e.GetObject());
                if(type == ItemType.Potion) {
                    CharacterData data = (CharacterData)e.GetSource();
                    _guiCharacter.potions = data.GetItemCount(type);
                    // The count is stored even while hidden, but the text and button change only
                    // when showing; DoShow settles the button later.
                    if(IsShowing()) {
                        UpdateUI();
                        if(data.GetItemCount(type) <= 0 || data.GetHealthPercentage() >= 1) {
                            _potionButton.Hide();
                        } else {
                            _potionButton.Show();
                        }
                    }
                }
                    
                return true;
        }
        return false;
    }

    /// <summary>
    /// Handles the user interface event.
    /// The event is determined by the UIEvent EventType.
    /// </summary>
    /// <returns><c>true</c>, if event was handled, <c>false</c> otherwise.</returns>
    /// <param name="e">The user interface event.</param>
    public bool HandleUIEvent (UIEvent e) {
        switch (e.GetEventType()) {
            case UIEventType.ButtonClicked:
                // Using a potion removes one, spawns sound and particle effects, places a UI
                // effect at the health bar's filled end and hides the button.
                if(e.GetSource() == _potionButton) {
                    PlayerData player = GameManager.GetCurrentPlayer();
                    player.DecrementItem(ItemType.Potion, 1);
                    Instantiate(AssetLoader.Load("Effects/PotionUse", typeof(GameObject)));

                    GameObject particles = Instantiate(AssetLoader.Load("Effects/potion_player", typeof(GameObject))) as GameObject;
                    particles.transform.parent = player.gameObject.transform;
                    particles.transform.localPosition = Vector3.zero;

                    GameObject particlesUI = Instantiate(AssetLoader.Load("Effects/potion_UI", typeof(GameObject))) as GameObject;
                    Vector2 dim = _healthBackground.GetRelativeScreenDimensions();
                    Vector2 pos = _healthBackground.GetRelativeScreenPosition();
                    pos.x -= dim.x * 0.5f;
                    // Same placement as in UpdateCharacter, using the health snapshot from before
                    // the potion takes effect.
                    pos.x += dim.x * _guiCharacter.healthLevel;
                    particlesUI.gameObject.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(pos, 0.005f);
                    _potionButton.Hide();
                } else if(e.GetSource() == _potionTexture &&GameStateManager.GetInstance().GetGameState()!=GameStateManager.GameState.combatMode) {
                    if(GameManager.GetCurrentPlayer().GetItemCount(ItemType.Potion) == 0)
                        CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.GoldToPotion, 0);
                }
                // Any click is reported as handled, even from other sources.
                return true;
        }
        return false;
    }

    /// <summary>
    /// Handles the game state change.
    /// </summary>
    /// <returns><c>true</c>, if game state change was handled, <c>false</c> otherwise.</returns>
    /// <param name="e">The GameState event.</param>
    public bool HandleGameStateChange (GameStateEvent e) {
        switch(e.GetEventType()) {
            case GameStateEventType.StateChanged:
                GameStateManager.GameState state = (GameStateManager.GameState)e.GetObject();
                if(state == GameStateManager.GameState.mazeMode ||
                   state == GameStateManager.GameState.regionMode) {
                    IndirectFadeEffect fadeEffect = gameObject.GetComponent<IndirectFadeEffect>();
                    // Both components are added only when no IndirectFadeEffect exists, so
                    // repeated maze or region changes do not stack them; the disable rect spans x
                    // 0 to 0.4 and y 0.7 to 1.0, covering where the panel's elements sit.
                    if (fadeEffect == null) {
                        IndirectFadeEffect effect = gameObject.AddComponent<IndirectFadeEffect>();
                        effect._minFadeLevel = 0.25f;
                        DisableHUDOverPlayer disabler = gameObject.AddComponent<DisableHUDOverPlayer>();
                        disabler._relativeScreenDisableRange = new Rect(0, 0.7f, 0.4f, 0.3f);
                    }
                } else if(state == GameStateManager.GameState.combatMode ||
                   state == GameStateManager.GameState.worldMapMode) {
                    // Combat and world map modes remove both components and restore full opacity;
                    // other states leave the panel as it is.
                    DisableHUDOverPlayer disabler = gameObject.GetComponent<DisableHUDOverPlayer>();
                    if((bool)disabler) {
                        Destroy(disabler);
                    }
                    IndirectFadeEffect effect = gameObject.GetComponent<IndirectFadeEffect>();
                    if((bool)effect) {
                        Destroy(effect);
                    }
                    SetTransparency(1f);                
                }
                return true;
        }
        return false;
    }
    #endregion
}
