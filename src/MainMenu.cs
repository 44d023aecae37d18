/*
 * Runs the title screen. Start first checks free space under "/data"; below 1,048,576 bytes it
 * shows only a warning box and stops. Otherwise it builds the splash, the Start button and an
 * optional more-games button, then initializes third-party SDKs and a persistent dimming object.
 * HandleUIEvent receives button clicks and message-box answers, and it starts the menu's audio on
 * the first event it sees. Escape opens a quit confirmation whose Yes ends the application.
 */
using UnityEngine;

[AddComponentMenu("UI/Main Menu")]
public class MainMenu : MonoBehaviour, IUIHandler
{
    private UIContainer _container;
    private ButtonUIElement _startButton;
	private ButtonUIElement _moreGamesButton;
	/// <summary>
	/// Set by the first UI event so the AudioSource is started only once.
	/// </summary>
	private bool isAudioPlaying;
	private void Awake()
	{
	}

    private void Start()
    {
		// The early return skips all menu setup, so _container stays null and the warning box is
		// the only interactive element.
		if (CheckDriveSpace.getAvailableSpaceInBytes("/data") < (decimal)1048576)
		{
		// OK is passed in the third slot, where the quit prompt passes No, and Yes is disabled.
		var msgbox = MessageBox.CreateMessageBox("Warning! Low Disk Space! Free memory and Reboot", string.Empty, "OK");
                msgbox.SetYesEnabled(false);
            msgbox.AddListener(this);
			
		return;
		}
		_container = UIContainer.CreateContainer();
        _container.transform.parent = this.transform;

        var iconBackground = UI3DIcon.Create3DIcon("UITextures/MainMenuSplash");
        iconBackground.SetToFullScreen(25, true, false);
        iconBackground.gameObject.transform.parent = _container.transform;

        _startButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_startButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.13f), 24);
        _startButton.SetPixelDimensions(360, 180);
        _startButton.AddListener(this);
        _startButton.gameObject.transform.parent = _container.transform;

        var startButtonText = UITextElement.CreateText("Start", "GRF", 82, -1);
		startButtonText.SetRelativeScreenPosition(new Vector2(0.5f, 0.13f), 23);
        startButtonText.SetColor(Color.white);
        startButtonText.gameObject.transform.parent = _container.transform;


        // The more-games button is built only when this text asset's contents are not exactly
        // "YES". It is parented to the menu itself rather than _container and shown directly.
        var text = (TextAsset)AssetLoader.Load("isAmazon", typeof(TextAsset));
        if ( text.text != "YES" )
        {
            _moreGamesButton = ButtonUIElement.CreateButton("UITextures/PausePanel/MoreGamesButton_Up", "UITextures/PausePanel/MoreGamesButton_Down", null );
            _moreGamesButton.SetRelativeScreenPosition( new Vector2( 0.1f, 0.1f ), 24 );
            _moreGamesButton.SetPixelDimensions( 128, 128 );
            _moreGamesButton.AddListener( this );
            _moreGamesButton.transform.parent = this.transform;
            _moreGamesButton.Show();
        }

        // Third-party SDK registration and initialization happen only on the normal path.
        OpenFeint.RegisterGreyStripe();

        W3iAndroid.init(0, "Zalnolix", "Legends of Loot", "com.zalnolixentertainment.legendsofloot", false);

        // Kept alive across scene loads by DontDestroyOnLoad.
        GameObject obj = new GameObject("AndroidDimManager");
        obj.AddComponent<AndroidLightsOut>();
        DontDestroyOnLoad(obj);

        _container.Show();
    }

	private void Update()
	{
		// Each Escape press opens a new confirmation box with this menu as listener.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            PlayHavenManager.instance.ContentRequest("gamequit");
            var msgbox = MessageBox.CreateMessageBox("Are you sure you want to quit?","Yes", "No");
			msgbox.AddListener(this);
		}
	}

    public void Init()
    {
	   
    }

    public bool HandleUIEvent(UIEvent e)
    {
		// Audio starts on the first UI event of any kind, not at Start.
		if(!isAudioPlaying){
			GetComponent<AudioSource>().Play();
			isAudioPlaying = true;
		}
        var type = e.GetEventType();

        if (type == UIEventType.ButtonClicked)
        {
            if (e.GetSource() == _startButton)
            {
                // The GameStateManager instance is created before GetInstance is used to signal
                // that assets are loaded.
                _startButton.Hide();
                GameStateManager.CreateInstance();
                GameStateManager.GetInstance().AssetsLoaded();
                return true;
            }
            else if (e.GetSource() == _moreGamesButton)
            {
                // The more-games click still returns false.
                PlayHavenManager.instance.ContentRequest( "moregames" );
            }
        }
        else if (type == UIEventType.MessageBoxAnswered)
        {
            // Only a true answer quits; this applies to every message box this menu listens to.
            if ((bool)e.GetObject())
                Application.Quit();
        }

        return false;
    }
}
