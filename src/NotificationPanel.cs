/*
 * Presents a popup notification with a title, a subtitle, a column of wrapped message entries and
 * an OK button that closes it. CreateNotificationPanel instantiates the panel prefab and
 * initializes it, which builds the fixed children. A caller then fills in the text with one of the
 * InitializeWithData overloads, and each of them funnels into the list version. That version adds
 * one text element per string and stacks the elements downward.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Notification Panel")]
public class NotificationPanel : UIContainer, IUIHandler
{
    //Components
    private UITextElement _title;
    private UITextElement _subTitle;
    private ButtonUIElement _returnButton;

    #region Constructors
    public NotificationPanel()
        : base()
    {
    }
    #endregion

    #region Factory Method
    public static NotificationPanel CreateNotificationPanel()
    {
        GameObject panelObject = Object.Instantiate(AssetLoader.Load("UI/NotificationPanel", typeof(GameObject))) as GameObject;
        NotificationPanel panel = panelObject.GetComponent<NotificationPanel>();
        panel.Initialize();

        return panel;
    }
    #endregion

    #region Abstract Method Implementation
    protected override void InitializeElement()
    {
        // Set during element setup, so every panel built from the prefab is flagged as a popup.
        _shouldPopup = true;
        UI3DIcon panel = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/EventsPreview_Background");
        panel.SetPixelDimensions(512, 512);
        panel.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.5f);

        _returnButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
        _returnButton.AddListener(this);
        _returnButton.SetPixelDimensions(256.0f, 100.0f);
        _returnButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.27f), 0.25f);
        _returnButton.SetLabel("OK", "GRF", 32.0f, Color.white);

        _title = UITextElement.CreateText(string.Empty, "GRF", 50.0f);
        _title.SetColor(Color.black);
        _title.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _title.SetRelativeScreenPosition(new Vector2(0.4f, 0.7f), 0.25f);

        _subTitle = UITextElement.CreateText(string.Empty, "GRF", 40.0f);
        _subTitle.SetColor(Color.black);
        _subTitle.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _subTitle.SetRelativeScreenPosition(new Vector2(0.35f, 0.63f), 0.25f);

        panel.gameObject.transform.parent = transform;
        _title.gameObject.transform.parent = transform;
        _subTitle.gameObject.transform.parent = transform;
        _returnButton.gameObject.transform.parent = transform;
    }
    #endregion

    #region Public Methods
    public void InitializeWithData(string title, Notification notification)
    {
        List<string> strings = new List<string>();
        strings.Add(notification._message);

        // Sub-messages are optional; when present they follow a heading, each as its own stacked
        // entry. Example: message "A" with sub-messages ["B","C"] produces four entries: "A",
        // "\nAlso look for:", "B", "C".
        if (notification._subMessages != null)
        {
            strings.Add("\nAlso look for:");
            strings.AddRange(notification._subMessages);
        }

        InitializeWithData(title, notification._title, strings);
    }

    public void InitializeWithData(string title, string subTitle, string textString)
    {
        List<string> strings = new List<string>();
        strings.Add(textString);
        InitializeWithData(title, subTitle, strings);
    }

    /// <summary>
    /// textStrings must be non-null. Each call creates new text elements under the panel; elements
    /// from earlier calls are not removed here.
    /// </summary>
    public void InitializeWithData(string title, string subTitle, List<string> textStrings)
    {
        _title.SetText(title);
        _subTitle.SetText(subTitle);

        // Layout cursor in relative screen units. Entries start at 60% height and 35% width,
        // left-aligned like the subtitle.
        float textY = 0.6f;
        float textX = 0.35f;
        foreach(string text in textStrings)
        {
            UITextElement newText = UITextElement.CreateText(text, "GRF", 32.0f);
            newText.SetMaxCharactersPerLine(30);
            newText.SetColor(Color.black);
            newText.SetAlignment(TextAnchor.UpperLeft, TextAlignment.Left);
            newText.SetRelativeScreenPosition(new Vector2(textX, textY), 0.2f);
            newText.gameObject.transform.parent = transform;
            // Moves the cursor down by 0.04 per rendered line. Example: a message wrapped at 30
            // characters into 3 lines puts the next entry at 0.6 - 0.12 = 0.48.
            textY -= newText.GetNumLines() * 0.04f;
        }
    }
    #endregion

    #region IUIContainer Implementation
    public void Init() { }
    #endregion

    #region IUIHandler Implementation
        public bool HandleUIEvent(UIEvent e)
        {
            UIEventType type = e.GetEventType();

            switch (type)
            {
                case UIEventType.ButtonClicked:
                    // Only the OK button closes the panel, yet every button click is reported as
                    // handled. Any other event type returns false.
                    if (e.GetSource() == _returnButton)
                    {
                        DestroyElement();
                    }
                    return true;
            }
            return false;
        }
        #endregion
}
