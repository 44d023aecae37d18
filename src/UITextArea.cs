/*
 * Builds a clickable text entry field from a background icon, a title label and a value label, all
 * parented to this container. Focus and unfocus events from the background turn keyboard capture
 * on and off and swap the background texture. While capturing, Update reads the touch keyboard on
 * Android and iOS and the per-frame input string elsewhere. When entry finishes, it sends a
 * TextAreaSet UI event carrying the text and asks the UI manager to drop focus.
 */
using UnityEngine;
using System;

[AddComponentMenu("UI/TextArea")]
public class UITextArea : UIContainer, IUIHandler
{
	/// <summary>
	/// Only the PC input path uses this to keep digits alone; text from the mobile keyboard is not
	/// filtered.
	/// </summary>
	private bool _isNumberArea;
	private UITextElement _textElement;
	private UI3DIcon background;
	private string _title;
	private bool _useMobile;
	
	private TouchScreenKeyboard keyboard;
	private bool _isAcceptingKeyboard;
	
	public UITextArea () : base()
	{ }
	
	protected override void InitializeElement()
	{
		// Create the background
		background = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkPanelButton");
		background.SetPixelDimensions(512,64);
		background.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 1.0f);
		
		// The background is the part that can be hit, so its focus and unfocus events reach
		// HandleUIEvent through this listener.
		background.AddListener(this);
		
		UITextElement label = UITextElement.CreateText(_title, "GRF", 32);
		label.SetRelativeScreenPosition(new Vector2(0.5f, 0.55f), 0.5f);
		label.SetColor(Color.black);
		
		_textElement = UITextElement.CreateText(string.Empty, "GRF", 32);
		_textElement.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.5f);
		_textElement.SetColor(Color.black);
		
		background.gameObject.transform.parent = transform;
		_textElement.gameObject.transform.parent = transform;
		label.gameObject.transform.parent = transform;
		
		background.SetCanBeHit(true);
		
		_isAcceptingKeyboard = false;
		
		_useMobile = false;
		// Only Android and iOS players use the on-screen keyboard; every other platform, editor
		// included, reads Input.inputString.
		if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_useMobile = true;
		}
		keyboard = null;
	}
	
	public void Init()
	{}
	
	public bool HandleUIEvent(UIEvent e)
	{
		switch(e.GetEventType())
		{
		case UIEventType.Focused:
			_isAcceptingKeyboard = true;
			
			if( _useMobile )
			{
				// The keyboard opens empty, and its text replaces the label when done, so mobile
				// entry overwrites rather than edits the current value.
				keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NumbersAndPunctuation);
			}
			
			background.SetTexture("UITextures/LandmarkPanel/LandmarkPanelButton_down");
			
			return true;
		case UIEventType.Unfocused:
			background.SetTexture("UITextures/LandmarkPanel/LandmarkPanelButton");
			
			_isAcceptingKeyboard = false;
			
			return true;
		default:
			return false;
		}
	}
	
	public void Update()
	{
		if( !_isAcceptingKeyboard )
		{
			return;
		}
		
		if( _useMobile ) 
		{
			DoMobileInput();
		}
		else
		{
			DoPCInput();
		}
	}
	
	private void DoMobileInput()
	{
		// Text is copied only once the user confirms on the keyboard.
		if( keyboard.done ) 
		{
			_textElement.SetText(keyboard.text);
		}
		// Once the keyboard closes, a non-empty value is reported, and focus is dropped whether or
		// not anything was entered.
		if( !keyboard.active )
		{
			string currentValue = _textElement.GetText();
			if( currentValue != string.Empty )
			{
				UIEvent e = UIManager.GetInstance().GetNextUIEvent();
				e.Init (UIEventType.TextAreaSet);
				e.SetSource(this);
				e.SetObject(currentValue);
					
				NotifyListeners(e, true);
			}
			UIManager.GetInstance().DefocusCurrentItem();
		}
		
	}
	
	private void DoPCInput()
	{
		string currentValue = _textElement.GetText();
		bool isDone = false;
		char c;
		
		string inputString = Input.inputString;
        // Handles this frame's typed characters in order: backspace trims one character, Enter or
        // Return ends entry and ignores the rest, and others are appended, so "12\b3" on an empty
        // field gives "13".
        for(int i = 0; i < inputString.Length; ++i)
		{
			c = inputString[i];
   			if (c == "\b"[0])
			{
				if (currentValue.Length > 0)
				{
					currentValue = currentValue.Substring(0, currentValue.Length - 1);
				}
			}
			else if((c == "\n"[0]) || (c == "\r"[0])) // enter/return
			{
				isDone = true;
				break;
			}
			else
			{
				if(!_isNumberArea)
				{
					currentValue += c;
				}
				else
				{
					// if this is a number area, don't add letters
					if(Char.IsNumber(c))
					{
						currentValue += c;
					}
				}
			}
		}
		
		// The label is rewritten only on change, because SetText destroys and rebuilds wrapped
		// lines.
		if(!currentValue.Equals(_textElement.GetText()))
		{
			_textElement.SetText(currentValue);
		}
		
		if(isDone)
		{
			// The label already holds this frame's edits, so the event carries the final text.
			UIEvent e = UIManager.GetInstance().GetNextUIEvent();
			e.Init (UIEventType.TextAreaSet);
			e.SetSource(this);
			e.SetObject(_textElement.GetText());
				
			NotifyListeners(e, true);
			
			UIManager.GetInstance().DefocusCurrentItem();
		}
	}
	
	public static UITextArea CreateTextArea(string title, bool isNumber)
	{
		GameObject prefab = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/UITextArea", typeof(GameObject)));
		UITextArea result = prefab.GetComponent<UITextArea>();
		
		result._title = title;
		result._isNumberArea = isNumber;
		result.Initialize();
		
		return result;
	}
}
