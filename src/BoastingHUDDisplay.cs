/*
 * Renders a boasting's compact HUD tab: a background, the boasting icon, a status line, a status
 * description, a completion star and a gray overlay for inactive boastings. InitializeElement lays
 * out the elements with placeholder text. InitializeWithBoasting caches the completion and active
 * flags. UpdateBoasting refreshes the text and colors from the boasting's status, optionally plays
 * a sound and shows the tab, and DoShow applies the cached flags each time the tab is shown.
 */
using UnityEngine;

[AddComponentMenu("UI/Boasting HUD Display")]
public class BoastingHUDDisplay : UIContainer {
    private Boasting _boasting;

    private UI3DIcon _background;
    private UITextElement _statusText;
    private UITextElement _description;
    private UI3DIcon _boastingIcon;
    private UI3DIcon _completionIcon;

    private UI3DIcon _grayOut;



    private bool _isActive;
    private bool _completed;

    /// <summary>
    /// Set to true in InitializeElement; only SetShowBackground changes it afterwards.
    /// </summary>
    private bool _showBackground;

    protected override void InitializeElement() {

        _showBackground = true;

        _background = UI3DIcon.Create3DIcon("UITextures/HUD/Boasting/BoastingTab");
        _statusText = UITextElement.CreateText(string.Empty, "GRF", 32f, -1);
        _description = UITextElement.CreateText(string.Empty, "GRF", 32f, -1);
        _boastingIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingIcons/BoastingBountiful");
        _completionIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingStar");
        _grayOut = UI3DIcon.Create3DIcon("UITextures/HUD/Boasting/DisabledBoastingHighlight");

        // Placeholder text until UpdateBoasting supplies the real status and description.
        _statusText.SetText("In Progress");
        _statusText.SetColor(Color.black);
        _description.SetText("Description");
        _description.SetMaxCharactersPerLine(20);
        _description.SetColor(Color.black);

        _background.SetPixelDimensions(512f, 256f);
        _boastingIcon.SetPixelDimensions(128f, 128f);
        _completionIcon.SetPixelDimensions(64f, 64f);
        _grayOut.SetPixelDimensions(450f, 100f);

        _statusText.SetAlignment(TextAnchor.UpperLeft, TextAlignment.Left);
        _description.SetAlignment(TextAnchor.UpperLeft, TextAlignment.Left);

        _statusText.SetCanBeHit(false);
        _description.SetCanBeHit(false);

        _boastingIcon.SetCanBeHit(false);
        _completionIcon.SetCanBeHit(false);
        _background.SetCanBeHit(false);
        _grayOut.SetCanBeHit(false);

        _background.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.3f);

        _grayOut.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.05f);

        _boastingIcon.SetRelativeScreenPosition(new Vector2(0.36f, 0.5f), 0.2f);

        _statusText.SetRelativeScreenPosition(new Vector2(0.415f, 0.525f), 0.2f);
        _statusText.SetColor(Color.black);

        _description.SetRelativeScreenPosition(new Vector2(0.415f, 0.475f), 0.2f);
        _description.SetColor(Color.black);

        _completionIcon.SetRelativeScreenPosition(new Vector2(0.385f, 0.47f), 0.1f);

        _statusText.gameObject.transform.parent = this.transform;
        _description.gameObject.transform.parent = this.transform;
        _boastingIcon.gameObject.transform.parent = this.transform;
        _completionIcon.gameObject.transform.parent = this.transform;
        _background.gameObject.transform.parent = this.transform;

        _grayOut.gameObject.transform.parent = this.transform;

        // Starts hidden; DoShow shows it only when the boasting is inactive.
        _grayOut.Hide();

        CalculateContainerSettings();
    }

    /// <summary>
    /// _isActive is read from BoastingManager only here, so a later change there is not reflected
    /// until this runs again. Inactive tabs are set half transparent; active ones keep their
    /// current transparency.
    /// </summary>
    public void InitializeWithBoasting(Boasting boasting) {
        _boasting = boasting;

        _boastingIcon.SetTexture(BoastingSetup.GetBoastingIcon(boasting._boastingType));

        _completed = _boasting._hasBeenCompleted;

        _isActive = BoastingManager.GetInstance().IsBoastingActive(boasting);
        if (!_isActive) {
            SetTransparency(0.5f);
        }
    }

    /// <summary>
    /// Calls DoShow directly so the flag takes effect at once; the completion star and gray overlay
    /// are reapplied along with it.
    /// </summary>
    public void SetShowBackground(bool show) {
        _showBackground = show;
        this.DoShow();
    }

    protected override void DoShow() {
        if (_completed) {
            _completionIcon.Show();
        } else {
            _completionIcon.Hide();
        }

        if (_showBackground) {
            _background.Show();
        } else {
            _background.Hide();
        }

        // _isActive is false until InitializeWithBoasting runs, so showing an uninitialized tab
        // shows the gray overlay.
        if (!_isActive) {
            _grayOut.Show();
        } else {
            _grayOut.Hide();
        }
    }
	
	/// <summary>
	/// Needs _boasting from InitializeWithBoasting. The description is regenerated first; a status
	/// outside the four cases keeps the previous status text and colors. Success uses a dark green
	/// of (0, 0.4, 0.2).
	/// </summary>
	public void UpdateBoasting(bool playAudio = true) {
		_description.SetText(BoastingSetup.GenerateStatusDescription(_boasting));
		switch(_boasting.GetStatus()) {
		case BoastingStatus.Failed:
			_statusText.SetText("Failed");
			_statusText.SetColor(Color.red);
			_description.SetColor(Color.red);
			break;
		case BoastingStatus.InProgress:
			_statusText.SetText("In Progress");
			_statusText.SetColor(Color.black);
			_description.SetColor(Color.black);
			break;
		case BoastingStatus.Success:
			_statusText.SetText("Success");
			_statusText.SetColor(new Color(0, 0.4f, 0.2f));
			_description.SetColor(new Color(0, 0.4f, 0.2f));
			break;
		case BoastingStatus.NotEnabled:
			_statusText.SetText("Disabled");
			_statusText.SetColor(Color.gray);
			_description.SetColor(Color.gray);
			break;
		}
		if(playAudio) {
			// The clip is chosen by boasting type and current status and played as a one-shot on
			// this object's audio source, so it does not cut off sounds already playing.
			audio.PlayOneShot(BoastingSetup.GetBoastingSound(_boasting._boastingType, _boasting.GetStatus()));
		}
		
		Show();
	}

    /// <summary>
    /// Same prefab pattern as the selection display; InitializeWithBoasting must follow before
    /// UpdateBoasting can be used.
    /// </summary>
    public static BoastingHUDDisplay CreateBoastingHUDDisplay() {
		GameObject obj = (GameObject)(Instantiate (AssetLoader.Load("UI/BoastingHUDDisplay", typeof(GameObject))));
		BoastingHUDDisplay d = obj.GetComponent<BoastingHUDDisplay>();
		d.Initialize();
		return d;
	}

    public Boasting GetBoasting() {
        return _boasting;
    }
}
