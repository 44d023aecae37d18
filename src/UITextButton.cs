/*
 * Extends a text label into a button. Mouse down, mouse up and defocus each send a UI event
 * (ButtonDown, ButtonClicked, ButtonDefocused) carrying the data the holder attached, and down and
 * up play their optional sounds. Mouse down and disabling save the current colour in _upColor
 * before recolouring, and mouse up, defocus and re-enabling put it back. A disabled button, or one
 * that does not consume events, ignores all three inputs. CreateTextButton picks a font size
 * variant from the pixel height and enables the button.
 */
using UnityEngine;

[AddComponentMenu("UI/Text Button")]
public class UITextButton : UITextElement
{
	/// <summary>
	/// A default Color has alpha 0, which the code below reads as meaning no colour has been
	/// captured yet.
	/// </summary>
	private Color _upColor;
	private Color _downColor;
	private Color _disabledColor;
	public AudioClip _buttonDownSound;
	public AudioClip _buttonPressSound;
	private bool _buttonEnabled;
	
	private object _dataToPassAlong;
	
	public UITextButton() : base()
	{}
	
	public void SetDownColor(Color color)
	{
		_downColor = color;
	}
	
	public void SetDisabledColor(Color color)
	{
		_disabledColor = color;
	}
	
	/** Allow the holder to put data in this button to help identify the level
	 * selected later */
	public void SetDataToPassAlong(object data)
	{
		_dataToPassAlong = data;
	}
	
	protected override void DoMouseDown ()
	{
		if(!ConsumesEvents())
		{
			return;
		}
		if(!_buttonEnabled) return;
		UIEvent e = UIManager.GetInstance().GetNextUIEvent();
		e.Init(UIEventType.ButtonDown);
		e.SetSource ( this );
		e.SetObject ( _dataToPassAlong );
		NotifyListeners (e, true);
		
		if(_buttonDownSound)
		{
			audio.PlayOneShot(_buttonDownSound);
		}
		
		// Saves the colour in use just before showing the down colour, so DoMouseUp can restore
		// it.
		_upColor = gameObject.renderer.material.color;
		SetColor(_downColor);
	}
	
	protected override void DoMouseUp ()
	{
		if(!ConsumesEvents())
		{
			return;
		}
		if(!_buttonEnabled) return;
		if(_buttonPressSound)
		{
			audio.PlayOneShot(_buttonPressSound);
		}
		SetColor(_upColor);
		
		UIEvent e = UIManager.GetInstance().GetNextUIEvent();
		e.Init(UIEventType.ButtonClicked);
		e.SetSource ( this );
		e.SetObject ( _dataToPassAlong );
		NotifyListeners (e, true);
	}
	
	protected override void DoDefocus ()
	{
		if(!ConsumesEvents())
		{
			return;
		}
		if(!_buttonEnabled) return;
		UIEvent e = UIManager.GetInstance().GetNextUIEvent();
		e.Init(UIEventType.ButtonDefocused);
		e.SetSource ( this );
		e.SetObject ( _dataToPassAlong );
		NotifyListeners (e, true);
		
		// A zero alpha means nothing was captured, so the text keeps its current colour instead of
		// turning transparent.
		if(_upColor.a != 0.0f)
		{
			SetColor(_upColor);	
		}
	}

	public void SetButtonEnabled(bool enabled)
	{
		_buttonEnabled = enabled;
		if(_buttonEnabled)
		{
			if(_upColor.a != 0.0f)
			{
				SetColor(_upColor);
			}
		}
		else
		{
			// Captures the live colour so that re-enabling can restore it.
			_upColor = gameObject.renderer.material.color;
			SetColor(_disabledColor);
		}
	}
	
	public static UITextButton CreateTextButton(string text, string baseFontName, float pixelHeight)
	{
		string fontType = "_";
		// Heights map to font variants: up to 20 is verySmall, up to 40 smaller, up to 60 small,
		// up to 80 medium, and above that large; 32 px with base "GRF" loads Fonts/GRF_smaller.
		if(pixelHeight <= 20.0f)
		{
			fontType += "verySmall";
		}
		else if(pixelHeight <= 40.0f)
		{
			fontType += "smaller";
		}
		else if(pixelHeight <= 60.0f)
		{
			fontType += "small";
		}
		else if(pixelHeight <= 80.0f)
		{
			fontType += "medium";
		}
		else
		{
			fontType += "large";
		}
		
		Font font = (Font)AssetLoader.Load("Fonts/" + baseFontName + fontType, typeof(Font));
		
		// Prepare the button object
		GameObject prefab = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/UITextButton", typeof(GameObject)),
				Vector3.zero, Quaternion.identity);
		UITextButton text3d = prefab.GetComponent<UITextButton>();
		text3d.Initialize();
		// Unlike CreateText, this stores the requested pixel height as the text height rather than
		// the font's measured height.
		text3d._textHeight = pixelHeight;
		text3d.ChangeFont(font);
		text3d.SetText(text);
		text3d.SetDownColor(Color.blue);
		// Scales the mesh so glyphs come out at pixelHeight: with a measured font height of 32 and
		// 64 px requested, 64 × 0.2125 / 32 = 0.425; GetTextPixelHeight reverses this.
		text3d._textMesh.characterSize = (pixelHeight * 0.2125f / text3d._fontHeight);

		
		text3d.gameObject.transform.eulerAngles = Vector3.zero;
		// _upColor still has alpha 0 at this point, so enabling leaves the colour unchanged.
		text3d.SetButtonEnabled(true);
		text3d.SetCanBeHit(true);
		
		return text3d;
	}
}
