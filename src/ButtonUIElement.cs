/*
 * Implements a clickable textured button on top of UI3DIcon. It swaps between up, down and
 * disabled textures and plays optional clips through the required AudioSource. It raises
 * ButtonDown, ButtonClicked and ButtonDefocused events that carry itself as source and the
 * caller's data object. Each mouse handler does nothing unless the element consumes events and the
 * button is enabled. CreateButton builds a ready, enabled instance from a prefab.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("UI/Button")]
public class ButtonUIElement : UI3DIcon
{
    private Texture _upTexture;
    private Texture _downTexture;
    private Texture _disabledTexture;

    public AudioClip _buttonDownSound;
    public AudioClip _buttonPressSound;

    /// <summary>
    /// Starts false, so the mouse handlers ignore input until SetButtonEnabled(true) is called,
    /// which CreateButton does.
    /// </summary>
    private bool _buttonEnabled;



    // Handler for creating label on button
    private UITextElement _label;
    /// <summary>
    /// Returns null until SetLabel has been called once.
    /// </summary>
    public UITextElement GetLabel() { return _label; }

    // Arbitrary data store. Just in case we want to pass button down/clicked/defocused/etc
    private object _dataToPassAlong;
    /// <summary>
    /// The stored object is attached with SetObject to every event this button raises, so listeners
    /// can tell buttons apart or act on it.
    /// </summary>
    public void SetDataToPassAlong(object data) { _dataToPassAlong = data; }





    // ---------------------------------------
    // - Label Functions
    // ---------------------------------------
    public void SetLabel(string text, string baseFontName, float pixelHeight, Color color)
    {
        SetLabel(text, baseFontName, pixelHeight, color, Vector2.zero, Vector3.zero);
    }
    /// <summary>
    /// The first call creates a text child, and later calls only change its text, so baseFontName
    /// and pixelHeight take effect the first time only. Hit testing and event consumption are off
    /// on the label so presses reach the button. The label is placed at the button's position plus
    /// positionOffset, 0.1 below its level: a button at (0.5, 0.5), level 1, with offset (0, 0.05)
    /// gives (0.5, 0.55), level 0.9.
    /// </summary>
    public void SetLabel(string text, string baseFontName, float pixelHeight, Color color, Vector2 positionOffset, Vector3 rotationOffset)
    {
        // if no label has been created for me
        if (_label == null)
        {
            // create, and protect
            _label = UITextElement.CreateText(text, baseFontName, pixelHeight, -1);
            _label.gameObject.transform.parent = transform;
            _label.SetCanBeHit(false);
            _label.SetConsumesEvents(false);
        }
        else
        {
            // just set
            _label.SetText(text);
            _label.SetCanBeHit(false);
            _label.SetConsumesEvents(false);
        }

        // move label where I am
        _label.SetRelativeScreenPosition(GetRelativeScreenPosition() + positionOffset, GetLevel() - 0.1f);
        // eulerAngles sets the world rotation, so rotationOffset is absolute rather than added to
        // the button's rotation.
        _label.transform.eulerAngles = rotationOffset;

        // just set color
        _label.SetColor(color);
    }






    // ------------------------------
    // - Inherited Mouse Press
    // ------------------------------
    protected override void DoMouseDown()
    {
        if (!ConsumesEvents())
        {
            return;
        }

        // if actually enabled
        if (!_buttonEnabled)
        {
            return;
        }

        // raise event
        UIEvent e = UIManager.GetInstance().GetNextUIEvent();
        e.Init(UIEventType.ButtonDown);
        e.SetSource(this);
        e.SetObject(_dataToPassAlong);
        NotifyListeners(e, true);

        // sound
        if (_buttonDownSound)
        {
            audio.PlayOneShot(_buttonDownSound);
        }

        // change texture
        if (_downTexture)
        {
            // Without a down texture the button keeps its current texture while held.
            SetTexture(_downTexture);
        }
    }

    protected override void DoMouseUp()
    {
        if (!ConsumesEvents())
        {
            return;
        }

        // if actually enabled
        if (!_buttonEnabled)
        {
            return;
        }

        // sound
        if (_buttonPressSound)
        {
            audio.PlayOneShot(_buttonPressSound);
        }

        // change texture
        SetTexture(_upTexture);

        // raise event
        UIEvent e = UIManager.GetInstance().GetNextUIEvent();
        // ButtonClicked is raised after the texture returns to up, so listeners that change or
        // disable the button see it already released.
        e.Init(UIEventType.ButtonClicked);
        e.SetSource(this);
        e.SetObject(_dataToPassAlong);
        NotifyListeners(e, true);
    }

    /// <summary>
    /// Raises ButtonDefocused and then restores the up texture, undoing a down texture set by
    /// DoMouseDown.
    /// </summary>
    protected override void DoDefocus()
    {
        if (!ConsumesEvents())
        {
            return;
        }

        // if actually enabled
        if (!_buttonEnabled)
        {
            return;
        }

        // raise event
        UIEvent e = UIManager.GetInstance().GetNextUIEvent();
        e.Init(UIEventType.ButtonDefocused);
        e.SetSource(this);
        e.SetObject(_dataToPassAlong);
        NotifyListeners(e, true);

        // Change Texture
        SetTexture(_upTexture);
    }


    public void SetButtonEnabled(bool enabled)
    {
        _buttonEnabled = enabled;

        // if enabled, change to up texture
        if (_buttonEnabled)
        {
            SetTexture(_upTexture);
        }
        else if (_disabledTexture)
        {
            // When disabling without a disabled texture, the current texture is left as it is.
            SetTexture(_disabledTexture);
        }
    }

    /// <summary>
    /// Reloads the textures from paths under "Textures/" and shows the up texture right away, even
    /// while the button is disabled.
    /// </summary>
    public void ResetTextures(string upTexture, string downTexture = null, string disabledTexture = null)
    {
        _upTexture = AssetLoader.Load("Textures/" + upTexture, typeof(Texture)) as Texture;

        if (downTexture != null || downTexture != string.Empty)
        {
            _downTexture = AssetLoader.Load("Textures/" + downTexture, typeof(Texture)) as Texture;
        }

        if (disabledTexture != null || disabledTexture != string.Empty)
        {
            _disabledTexture = AssetLoader.Load("Textures/" + disabledTexture, typeof(Texture)) as Texture;
        }

        SetTexture(_upTexture);
    }




    /// <summary>
    /// Instantiates the button prefab at the origin, runs Initialize, loads the textures and
    /// enables the button, so it is usable as soon as this returns.
    /// </summary>
    public static ButtonUIElement CreateButton(string upTexture, string downTexture = null, string disabledTexture = null)
    {
        GameObject buttonObj = MonoBehaviour.Instantiate(AssetLoader.Load("UI/ButtonObject", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        ButtonUIElement button = buttonObj.GetComponent<ButtonUIElement>();
        button.Initialize();

        // Update the texture SYNCHRONOUSLY! (must have immediate information)
        button._upTexture = AssetLoader.Load("Textures/" + upTexture, typeof(Texture)) as Texture;

        if (downTexture != null || downTexture != string.Empty)
        {
            button._downTexture = AssetLoader.Load("Textures/" + downTexture, typeof(Texture)) as Texture;
        }

        if (disabledTexture != null || disabledTexture != string.Empty)
        {
            button._disabledTexture = AssetLoader.Load("Textures/" + disabledTexture, typeof(Texture)) as Texture;
        }

        button.SetTexture(button._upTexture);
        button.SetButtonEnabled(true);

        return button;
    }




}
