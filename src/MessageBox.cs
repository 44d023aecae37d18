/*
 * Shows a yes/no dialog built from a full-screen background icon, two buttons and three black text
 * elements, all parented to the box. CreateMessageBox stores the title and answers, then
 * initializes and shows the box, and InitializeElement builds the children from those strings. The
 * box listens to its own buttons. A click on either raises MessageBoxAnswered with true for yes or
 * false for no, then destroys the box.
 */
using UnityEngine;

public class MessageBox : UIContainer, IUIHandler 
{
    private string _title;
    private string _yesMsg;
    private string _noMsg;

    public GUIStyle heading;
    public GUIStyle buttons;

    private ButtonUIElement _yesButton;
    private ButtonUIElement _noButton;

    private UITextElement _titleText;
    private UITextElement _yesText;
    private UITextElement _noText;

    public static MessageBox CreateMessageBox(string title, string yesMessage, string noMessage)
    {
        // load
        GameObject messageBoxObject = MonoBehaviour.Instantiate(AssetLoader.Load("UI/MessageBox", typeof(GameObject))) as GameObject;
        MessageBox messageBox = messageBoxObject.GetComponent<MessageBox>();
        // The strings must be in place before InitializeElement runs, since it creates the title
        // and answer texts from them.
        messageBox._shouldPopup = true;

        messageBox._title = title;
        messageBox._yesMsg = yesMessage;
        messageBox._noMsg = noMessage;

        messageBox.Initialize();
        messageBox.Show();

        return messageBox;
    }

    /// <summary>
    /// Works only after InitializeElement has created the buttons; a disabled button ignores
    /// clicks, so that answer can't be chosen.
    /// </summary>
    public void SetYesEnabled(bool enabled)
    {
        _yesButton.SetButtonEnabled(enabled);
    }

    public void SetNoEnabled(bool enabled)
    {
        _noButton.SetButtonEnabled(enabled);
    }


    protected override void InitializeElement()
    {
        // The background spans the expected screen size at level 0.1; the buttons use 0.05 and the
        // texts 0.03, which keeps the three layers on distinct levels.
        UI3DIcon icon = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkPanelBackground");
        icon.SetPixelDimensions(UIManager.EXPECTED_WIDTH, UIManager.EXPECTED_HEIGHT);
        icon.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.1f);
        icon.gameObject.transform.parent = transform;
        icon.Show();

        _yesButton = ButtonUIElement.CreateButton("buttons/fight_or_flee_up", "buttons/fight_or_flee_down", "buttons/fight_or_flee_down_disabled");
        _yesButton.SetRelativeScreenPosition(new Vector2(0.33f, 0.4f), 0.05f);
        _yesButton.SetPixelDimensions(512, 256);
        _yesButton.Show();
        _yesButton.AddListener(this);
        _yesButton.transform.parent = gameObject.transform;

        // Each answer text shares its button's position, (0.33, 0.4) for yes and (0.66, 0.4) for
        // no, so it sits on the button; the title wraps at 24 characters per line.
        _titleText = UITextElement.CreateText(_title, "GRF", 64, -1);
        _yesText = UITextElement.CreateText(_yesMsg, "GRF", 64, -1);
        _noText = UITextElement.CreateText(_noMsg, "GRF", 64, -1);

        _titleText.SetMaxCharactersPerLine(24);

        _titleText.SetRelativeScreenPosition(new Vector2(0.5f, 0.65f), 0.03f);
        _yesText.SetRelativeScreenPosition(new Vector2(0.33f, 0.4f), 0.03f);
        _noText.SetRelativeScreenPosition(new Vector2(0.66f, 0.4f), 0.03f);

        _noButton = ButtonUIElement.CreateButton("buttons/fight_or_flee_up_flip", "buttons/fight_or_flee_down_flip", "buttons/fight_or_flee_down_disabled");
        _noButton.SetRelativeScreenPosition(new Vector2(0.66f, 0.4f), 0.05f);
        _noButton.SetPixelDimensions(512, 256);
        _noButton.Show();
        _noButton.AddListener(this);
        _noButton.transform.parent = gameObject.transform;

        _titleText.SetColor(Color.black);
        _yesText.SetColor(Color.black);
        _noText.SetColor(Color.black);

        _titleText.transform.parent = gameObject.transform;
        _yesText.transform.parent = gameObject.transform;
        _noText.transform.parent = gameObject.transform;

        _titleText.Show();
        _yesText.Show();
        _noText.Show();

		// Container settings are computed only after every child is parented, then the box is
		// centred at (0.5, 0.5).
		CalculateContainerSettings();
		SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.1f);

        Show();
    }

    /// <summary>
    /// Only ButtonClicked from the box's own two buttons produces an answer; other events and
    /// sources are ignored, and the method returns false in every case.
    /// </summary>
    public bool HandleUIEvent(UIEvent e)
    {
        UIEventType type = e.GetEventType();

        if (type == UIEventType.ButtonClicked)
        {
            if (e.GetSource() == _yesButton)
            {
                // execute "yes" function
                UIEvent newEvent = UIManager.GetInstance().GetNextUIEvent();
                newEvent.Init(UIEventType.MessageBoxAnswered);
                newEvent.SetSource(this);
                newEvent.SetObject(true);
                // Listeners are notified before DestroyElement, so they receive the answer while
                // the box still exists.
                NotifyListeners(newEvent, true);

                // destroy me
                DestroyElement();
            }
            else if (e.GetSource() == _noButton)
            {
                // execute "no" function
                UIEvent newEvent = UIManager.GetInstance().GetNextUIEvent();
                newEvent.Init(UIEventType.MessageBoxAnswered);
                newEvent.SetSource(this);
                newEvent.SetObject(false);
                NotifyListeners(newEvent, true);

                // destroy me
                DestroyElement();
            }
        }

        return false;
    }

    public void Init()
    {
    }

    void Update()
    {
    }


}
