/*
 * Full-screen panel announcing a newly discovered region, with one button that leaves for the
 * world map.
 */
using UnityEngine;

public class NewRegionPanel : UIContainer, IUIHandler {

    private ButtonUIElement _doneButton = null;

    private UITextElement _congratsText;
    private UITextElement _descriptionText;

    public NewRegionPanel() {
    }

    protected override void InitializeElement() {
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/RegionCompletePanelBackground");
        background.SetToFullScreen(0.5f, true, false);
        background.transform.parent = transform;

        _congratsText = UITextElement.CreateText("CONGRATULATIONS", "GRF", 100, -1);
        _congratsText.SetColor(Color.black);
        _congratsText.SetRelativeScreenPosition(new Vector2(0.5f, .75f), 0.4f);
        _congratsText.transform.parent = transform;

        _descriptionText = UITextElement.CreateText("You Discovered A New Region", "GRF", 80, -1);
        _descriptionText.SetMaxCharactersPerLine(17);
        _descriptionText.SetColor(Color.black);
        _descriptionText.SetRelativeScreenPosition(new Vector2(0.5f, .60f), 0.4f);
        _descriptionText.transform.parent = transform;

        _doneButton = ButtonUIElement.CreateButton("buttons/resurrect button up", "buttons/resurrect button down", null);
        _doneButton.SetPixelDimensions(512, 256);
        _doneButton.SetLabel("Take me there", "GRF", 80, Color.black);
        _doneButton.AddListener(this);
        _doneButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.3f), 0.4f);
        _doneButton.transform.parent = transform;
    }

    public void Init() {
    }

    /// <summary>
    /// Any button click closes the panel and starts the world map without checking the source;
    /// _doneButton is the only element that registers this panel as a listener.
    /// </summary>
    public bool HandleUIEvent(UIEvent e) {
        if (e.GetEventType() == UIEventType.ButtonClicked) {
            DestroyElement();
            GameStateManager.GetInstance().StartWorldMap();
        }

        return true;
    }
    
    /// <summary>
    /// Builds the panel on a new GameObject and marks it as a popup before Initialize. It is shown
    /// at once.
    /// </summary>
    public static NewRegionPanel CreateRegionUnlock() {
        GameObject go = new GameObject("Region Unlocked Panel");
        NewRegionPanel panel = go.AddComponent<NewRegionPanel>();
        panel._shouldPopup = true;
        panel.Initialize();
        panel.Show();
        return panel;
    }
}
