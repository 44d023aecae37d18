/*
 * Shows the player's gold, crystal and upgrade counts as a HUD strip across the top right of the
 * screen, with an icon and a number for each. GetInstance finds or spawns the single panel and
 * initializes it. Initialization runs SetupUI, which builds and places the elements, subscribes to
 * icon clicks and to the current player's events, and fills in the counts. Item-quantity events
 * from the player re-read all three counts through UpdateCharacter. Clicking an icon outside
 * combat mode opens a crystal purchase panel or a currency conversion panel. Showing and hiding
 * switches every child and the HUD disabler together.
 */
using UnityEngine;

[AddComponentMenu( "UI/Resource Panel" )]
public class ResourcePanel : UIContainer, ICharacterHandler, IUIHandler
{
	/// <summary>
	/// Cached panel, assigned only inside GetInstance, so Exists stays false until GetInstance has
	/// run, even if a panel already sits in the scene.
	/// </summary>
	static ResourcePanel _instance;

    UI3DIcon _crystalTexture;
    UI3DIcon _goldTexture;
    ButtonUIElement _upgradeTexture;
    /// <summary>
    /// Last counts read from the player by UpdateCharacter; the text elements display these values.
    /// </summary>
    int _crystalCount;
    int _goldCount;
    int _upgradeCount;

    UITextElement _crystalText;
    UITextElement _goldText;
    UITextElement _upgradeText;
	DisableHUDOverPlayer _disabler;

    public GUIStyle _resourceStyle;
		
	public ResourcePanel() : base()
		{
		}
		
	public static ResourcePanel GetInstance()
		{
		// Lookup order is the cached field, then a panel already in the scene, then a new one
		// spawned from the "UI/ResourcePanel" prefab. Initialize runs only when the cache was
		// empty, so later calls return the cached panel without setting it up again.
		if( _instance == null )
			{
			_instance = (ResourcePanel) FindObjectOfType( typeof( ResourcePanel ) );
			if( _instance == null )
				{
				GameObject obj = (GameObject) Instantiate( AssetLoader.Load( "UI/ResourcePanel", typeof(GameObject) ) );
				
				_instance = obj.GetComponent<ResourcePanel>();
				}
			
			// Initialize runs whether the panel was found in the scene or newly spawned.
			_instance.Initialize();
			}
		
		return _instance;
		}
		
	protected override void InitializeElement()
		{
		SetupUI();
	    // Keeps the panel alive across scene loads, so the cached _instance keeps pointing at a
	    // live object.
	    DontDestroyOnLoad( gameObject );
		}
		
	public static bool Exists()
		{
		return _instance != null;
		}	    

	public void Init()
        {
        }
        
    /// <summary>
    /// Needs a current player from GameManager, because this method subscribes to that player and
    /// reads its starting counts. CalculateContainerSettings runs only after every child has been
    /// parented and placed.
    /// </summary>
    void SetupUI()
        {
		_crystalTexture = UI3DIcon.Create3DIcon("UITextures/HUD/Resource/Resource_Crystal");
		_goldTexture = UI3DIcon.Create3DIcon("UITextures/HUD/Resource/Resource_Gold");
		_upgradeTexture = ButtonUIElement.CreateButton("UITextures/HUD/Resource/Resource_Upgrade", null, null);

        // Each number starts as "0" and is overwritten by the UpdateCharacter call at the end of
        // this method.
        _goldText = UITextElement.CreateText("0", "GRF", 40, -1);
        _crystalText = UITextElement.CreateText("0", "GRF", 40, -1);
        _upgradeText = UITextElement.CreateText("0", "GRF", 40, -1);

        _crystalTexture.transform.parent = gameObject.transform;
        _goldTexture.transform.parent = gameObject.transform;
        _upgradeTexture.transform.parent = gameObject.transform;
        _goldText.transform.parent = gameObject.transform;
        _crystalText.transform.parent = gameObject.transform;
        _upgradeText.transform.parent = gameObject.transform;

        // Positions are fractions of the screen. The icons sit at x 0.66, 0.825 and 0.95, and each
        // number sits just to the right of its icon at 0.72, 0.885 and 0.98, all near the top
        // edge.
        _goldTexture.SetRelativeScreenPosition(new Vector2(0.66f, 0.96f), 1.0f);
        _crystalTexture.SetRelativeScreenPosition(new Vector2(0.825f, 0.96f), 1.0f);
        _upgradeTexture.SetRelativeScreenPosition(new Vector2(0.95f, 0.96f), 1.0f);
        _goldText.SetRelativeScreenPosition(new Vector2(0.72f, 0.95f), 0.25f);
        // The numbers are made unhittable, so only the icons raise click events.
        _goldText.SetCanBeHit(false);
        _crystalText.SetRelativeScreenPosition(new Vector2(0.885f, 0.95f), 0.25f);
        _crystalText.SetCanBeHit(false);
        _upgradeText.SetRelativeScreenPosition(new Vector2(0.98f, 0.95f), 0.25f);
        _upgradeText.SetCanBeHit(false);

        _goldTexture.SetPixelDimensions(256, 128);
        // Subscribing this panel routes the icons' UI events to HandleUIEvent.
        _goldTexture.AddListener(this);
        _crystalTexture.SetPixelDimensions(256, 128);
        _crystalTexture.AddListener(this);
        _upgradeTexture.AddListener(this);

        _goldTexture.SetCustomRelativeCollisionBoundary(new Vector2(0.2f, 0.05f), true);
        _crystalTexture.SetCustomRelativeCollisionBoundary(new Vector2(0.2f, 0.05f), true);
        _upgradeTexture.SetCustomRelativeCollisionBoundary(new Vector2(0.2f, 0.05f), true);
        _upgradeTexture.SetPixelDimensions(256, 128);
        
        _goldText.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Center);
        _crystalText.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Center);
        _upgradeText.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Center);

        _goldText.SetColor(Color.white);
        _crystalText.SetColor(Color.white);
        _upgradeText.SetColor(Color.white);


        // A persistent subscription to the player; its item-quantity events reach
        // HandleCharacterEvent.
        GameManager.GetCurrentPlayer().AddListenerPersistent(this);

        CalculateContainerSettings();

        IndirectFadeEffect fade = gameObject.AddComponent<IndirectFadeEffect>();
        fade._minFadeLevel = 0.25f;

        _disabler = gameObject.AddComponent<DisableHUDOverPlayer>();
        // Rect(x, y, width, height) covers x 0.66 to 0.99 and y 0.7 to 1.0, the same corner the
        // icons occupy. DoShow and DoHide switch this component on and off.
        _disabler._relativeScreenDisableRange = new Rect( 0.66f, 0.7f, 0.33f, 0.3f );
        
        // Fills in the real counts at once, so the panel is correct before any item event arrives.
        UpdateCharacter(GameManager.GetCurrentPlayer());
        }
		
	/// <summary>
	/// Reads all three counts on every call, whichever item changed. Prefixing string.Empty turns
	/// each int into its decimal text, so 250 gold shows "250".
	/// </summary>
	void UpdateCharacter( PlayerData character )
		{
        _goldCount = character.GetItemCount(ItemType.Gold);
        _crystalCount = character.GetItemCount(ItemType.Crystal);
        _upgradeCount = character.GetItemCount(ItemType.Upgrade);

        _goldText.SetText(string.Empty + _goldCount);
        _crystalText.SetText(string.Empty + _crystalCount);
        _upgradeText.SetText(string.Empty + _upgradeCount);
        }

    protected override void DoShow()
        {
        _crystalTexture.Show();
        _goldTexture.Show();
        _goldText.Show();
        _crystalText.Show();
        _upgradeText.Show();
        _upgradeTexture.Show();

		// The disabler is enabled only while the panel is shown.
		_disabler.SetEnabled( true );
        }
        
    protected override void DoHide()
        {
	    _crystalTexture.Hide();
        _goldTexture.Hide();
	    _upgradeTexture.Hide();
        _goldText.Hide();
        _crystalText.Hide();
        _upgradeText.Hide();

		_disabler.SetEnabled( false );
        }
    
	/// <summary>
	/// Acts only on MouseUp. Each icon check also requires that the game state is not combatMode,
	/// so clicks during combat do nothing. The crystal icon opens the buy panel, the upgrade icon a
	/// crystal-to-upgrade conversion, and the gold icon a crystal-to-gold conversion. Returns true
	/// for every event.
	/// </summary>
	public bool HandleUIEvent( UIEvent e)
        {
		if( e.GetEventType() == UIEventType.MouseUp )
            {
            if (e.GetSource() == _crystalTexture && GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.combatMode)
                {
                BuyCrystalsPanel.CreateCrystalPanel();
		        }

            if (e.GetSource() == _upgradeTexture && GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.combatMode)
                {
                CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToUpgrade,0);
		        }

            if (e.GetSource() == _goldTexture && GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.combatMode)
                {
                CurrencyConversionPanel.CreateConversionPanel(CurrencyConversionPanel.ConversionType.CrystalToGold,0);
		        }
            }
		return true;
        }
	
	/// <summary>
	/// Only ItemQtyChanged is handled, and it returns true. Its source is cast to PlayerData, so
	/// that event must come from a player; every other event type returns false.
	/// </summary>
	public bool HandleCharacterEvent( CharacterEvent e)
		{
		CharacterEventType eType = e.GetEventType();
		switch( eType )
			{
			case CharacterEventType.ItemQtyChanged:
				UpdateCharacter( (PlayerData) e.GetSource() );
				return true;
			default:
				break;
			}
		return false;
		}
	}
