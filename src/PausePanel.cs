/*
 * Shows a full-screen pause overlay with a centered "PAUSED" label, built from a prefab and
 * initialized through CreatePausePanel.
 */
using UnityEngine;

[AddComponentMenu("UI/Pause Panel")]
public class PausePanel : UIContainer
{
    //Components
    private UITextElement _pauseText;
    private UI3DIcon _background;

    #region Constructors
    public PausePanel()
        : base()
    {
    }
    #endregion

    #region Factory Method
    public static PausePanel CreatePausePanel()
    {
        GameObject panelObject = Object.Instantiate(AssetLoader.Load("UI/PausePanel", typeof(GameObject))) as GameObject;
        PausePanel panel = panelObject.GetComponent<PausePanel>();
        panel.Initialize();
        return panel;
    }
    #endregion

    #region Abstract Method Implementation
    protected override void InitializeElement()
    {
        _background = UI3DIcon.Create3DIcon("UITextures/PausePanel/PauseOverlay");
        _background.SetToFullScreen(22f); //The 22f needs to be the max depth of all pause objects
        _background.gameObject.transform.parent = transform;

        _pauseText = UITextElement.CreateText("PAUSED", "GRF", 128.0f);
        // Depth 21 is one less than the overlay's 22.
        _pauseText.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 21f);
        _pauseText.gameObject.transform.parent = transform;
        // Runs last, once both the overlay and the label are parented under this container.
        CalculateContainerSettings();
    }
    #endregion
}
