/*
 * Renders text with a TextMesh and wraps it by splitting it into lines. The first line stays in
 * this element's mesh, and each later line becomes a child UITextElement kept in _lines, placed
 * one line height lower than the one before. SetText drives this by calling WrapText and
 * rebuilding every child line, and colour, alignment and font changes are passed down to the
 * children. Sizes come from the font's measured height of a "T" and the mesh's character size,
 * which CreateText derives from a requested pixel height. DetachSubLines and DeleteLines break the
 * group apart and regroup it under a new head element.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Text")]
[RequireComponent(typeof(TextMesh))]
public class UITextElement : UI3DIcon
{
	protected TextMesh _textMesh;
	/// <summary>
	/// GUI-measured pixel height of "T" in the current font, set by ChangeFont.
	/// </summary>
	protected float _fontHeight;
	/// <summary>
	/// Zero or less turns wrapping off, since WrapText splits only when this is positive.
	/// </summary>
	protected int _maxCharacters;
	
	/// <summary>
	/// SetText derives _textWidth as _textHeight times the widest line's character count.
	/// </summary>
	protected float _textHeight;
	protected float _textWidth;
	
	// Support Multiline Text
	protected List<UITextElement> _lines;
	
	public UITextElement() : base()
	{}
	
	protected override void InitializeElement()
	{
		_lines = new List<UITextElement>();
		_textMesh = gameObject.GetComponent<TextMesh>();
		// Plain text cannot be hit by default; CreateTextButton turns this on for buttons.
		SetCanBeHit(false);
	}
	
	public void SetAlignment( TextAnchor anchor, TextAlignment alignment )
	{
		_textMesh.anchor = anchor;
		_textMesh.alignment = alignment;
		foreach(UITextElement line in _lines)
		{
			line.SetAlignment(anchor, alignment);
		}
	}
	
	public float GetFontHeight()
	{
		return _fontHeight;
	}
	
	public TextMesh GetTextMesh()
	{
		return _textMesh;
	}
	
	public void SetMaxCharactersPerLine(int chars)
	{
		_maxCharacters = chars;
		
		// Re-wrap text
		string text = _textMesh.text;
		// Rebuilds the full text from this mesh and every child line so it can be wrapped again at
		// the new width. A newline goes between parts unless the previous part ends with a space,
		// because WrapText leaves the break space at the end of a wrapped line.
		foreach(UITextElement line in _lines)
		{
			if(!text.EndsWith(" "))
			{
				text += "\n";
			}
			text += line._textMesh.text;
		}
		
		SetText(text);
	}
	
	public static int CalculateTextLines(int maxChars, string text)
	{
		int maxWidth = 0;
		// Counts lines by wrapping and splitting on newline; text with no breaks counts as 1, and
		// so does null text, because WrapText returns an empty string for it.
		string[] lines = WrapText(maxChars, text, ref maxWidth).Split("\n"[0]);
		
		return lines.Length;
	}
	
	public static string WrapText(int maxChars, string text, ref int maxWidth)
	{
		if (text == null)
		{
			return string.Empty;
		}
		
		string results = text;
	
		// Split it up!
		if (maxChars > 0 && text.Length > maxChars)
		{
			results = string.Empty;
			int start = 0;
			int currentLineStart = 0;
			int n = text.Length;
			
			int lineWidth = 0;
			
			// Make sure that long spaceless words are still handled,
			// because <MAX_CHARACTERS spaces is more useful to the
			// label than <MAX_CHARACTERS that can be any mix of letters/spaces
			for(int i = 0; i < n; ++i)
			{
				// Walks word by word: each pass copies text from start through the next space, or
				// through a newline that comes first, and inserts a break before a word that would
				// push the line past maxChars. For "the quick brown fox" at 10, the result is "the
				// quick \nbrown fox" with maxWidth 9.
				int newLinePos = text.IndexOf("\n", start);
				int firstSpace = text.IndexOf(" ", start);
				if(newLinePos != -1 && firstSpace != -1 && newLinePos < firstSpace)
				{
					// An explicit newline before the next space ends the line there, and the next
					// line starts just after it.
					lineWidth = (newLinePos - start);
					firstSpace = newLinePos;
					currentLineStart = newLinePos + 1;
					results += text.Substring(start, firstSpace-start + 1);
				}
				else
				{
					if(firstSpace == -1)
					{
						// With no spaces left, the rest of the text is treated as the last word.
						firstSpace = text.Length-1;
					}
					// Width counts from the current line's start up to this word's closing space.
					lineWidth = (firstSpace - currentLineStart);
					if(lineWidth <= maxChars)
					{
						results += text.Substring(start, firstSpace - start + 1);
					}
					else
					{
						// The word does not fit, so it starts a new line and the width restarts
						// from this word.
						results += "\n";
						currentLineStart = start;
						lineWidth = (firstSpace - start);
						results += text.Substring(start, firstSpace - start + 1);
					}
				}
				
				start = firstSpace + 1;
				
				// maxWidth ends as the widest line seen, in characters, including the value the
				// caller passed in.
				if(lineWidth > maxWidth)
				{
					maxWidth = lineWidth;
				}
			}
		
		}
		else
		{
			maxWidth = text.Length;
		}
		return results;
	}
	
	
	public void SetText(string text)
	{
		// Split up into lines
		int maxWidth = 0;
		// lines[0] stays in this mesh; each remaining line becomes a child element.
		string[] lines = WrapText(_maxCharacters, text, ref maxWidth).Split("\n"[0]);
		
		// Update this text and the pixelWidth
		_textMesh.text = lines[0];
		// The width estimate treats every character as being as wide as the text height: 9
		// characters at height 32 give 288.
		_textWidth = _textHeight * maxWidth;
			
		// Create a series of TextElements
		if( _lines.Count > 0 )
		{
			// Old child lines are destroyed before new ones are made, so repeated SetText calls
			// don't pile up lines.
			foreach(UITextElement lineToDestroy in _lines)
			{
				lineToDestroy.DestroyElement();
			}
			_lines.Clear();
		}
		
		// Child lines take this element's actual pixel height, computed from its character size.
		float newPixHeight = GetTextPixelHeight();
		
		for(int i = 1; i < lines.Length; ++i )
		{
			// Create a new text label
			UITextElement newText = CreateText(lines[i], _textMesh.font, newPixHeight);
			
			// Have the line be a child of this text
			newText.transform.parent = transform;
			// Starting each child at the parent's position makes the offset below relative to the
			// first line.
			newText.transform.localPosition = Vector3.zero;
			
			// Then position and scale it
			Vector2 nextOffset = newText.GetRelativeScreenPosition();
			nextOffset.y = nextOffset.y - i * (newPixHeight / UIManager.EXPECTED_HEIGHT);
			newText.SetRelativeScreenPosition(nextOffset, -1.0f);
			
			AddSubLine(newText);
		}
		
		// Show is called again only when the element is already showing, so SetText on hidden text
		// does not reveal it.
		if(IsShowing())
		{
			Show ();
		}
	}
	
	public int GetNumLines()
	{
		return 1 + _lines.Count;
	}
	
	public List<UITextElement> DetachSubLines()
	{
		// Unparents each child, then returns a new list with this element first and the former
		// children after it. _lines is left empty, so this element stops passing colour, font and
		// alignment changes to them.
		foreach(UITextElement text in _lines)
		{
			text.transform.parent = null;
		}
		
		_lines.Insert(0, this);
		
		List<UITextElement> result = new List<UITextElement>(_lines);
		_lines.Clear();
		
		return result;
	}
	
	public void AddSubLine(UITextElement line)
	{
		_lines.Add(line);
		line.SetColor(gameObject.renderer.material.color);
		line.SetAlignment(this._textMesh.anchor, this._textMesh.alignment);
	}
	
	public UITextElement DeleteLines(int start, int end)
	{
		if( start < 0 )
		{
			return this;
		}
		if( end < start )
		{
			return this;
		}
		
		// Detach pieces
		List<UITextElement> lines = DetachSubLines();
		
		// An end past the last line is clamped, and a start past it removes nothing, though the
		// lines are still regrouped below.
		if( end >= lines.Count)
		{
			end = lines.Count -1;
		}
		
		// Remove lines
		for(int i = end; i >= start; --i)
		{
			// Move up Elements Below
			UITextElement elementToRemove = lines[i];
			// Removing from the bottom up keeps the lower indexes valid, and each removal lifts
			// every later line by one line height.
			float lineHeight = GetTextPixelHeight();
			for(int j = i+1; j < lines.Count; ++j)
			{
				UITextElement nextElement = lines[j];
				Vector2 nextOffset = nextElement.GetRelativeScreenPosition();
				nextOffset.y = nextOffset.y + (lineHeight / UIManager.EXPECTED_HEIGHT);
				nextElement.SetRelativeScreenPosition(nextOffset, -1.0f);
			}
			
			// Actually remove it
			elementToRemove.DestroyElement();
			lines.RemoveAt(i);
		}
		
		// Make a new parent if there are still elements 
		if(lines.Count > 0) 
		{
			// The first surviving line becomes the new head and re-adopts the rest. Callers must
			// use the returned element, which is null when every line was deleted, because this
			// element itself may have been destroyed.
			UITextElement result = lines[0];
			
			for(int i = 1; i < lines.Count; ++i)
			{
				UITextElement nextElement = lines[i];
				nextElement.transform.parent = result.transform;
				result.AddSubLine(nextElement);
			}
			
			return result;
		}
		else
		{
			return null;
		}
	}
	
	public float GetTextPixelHeight()
	{
		// Reverses the characterSize formula in CreateText: characterSize 0.425 with a font height
		// of 32 gives 0.425 × 32 / 0.2125 = 64 px.
		return _textMesh.characterSize * _fontHeight / 0.2125f;
	}
	
	public string GetText()
	{
		if(_textMesh != null)
		{
			return _textMesh.text;
		}
		else
		{
			return string.Empty;
		}
	}
	
	public void ChangeFont(Font font)
	{
		// Sets up the mesh and line list here if InitializeElement has not yet done so.
		if(_textMesh == null)
		{
			_lines = new List<UITextElement>();
			_textMesh = gameObject.GetComponent<TextMesh>();
		}
		
		_textMesh.font = font;
		gameObject.renderer.material = font.material;
		GUIStyle sizer = new GUIStyle();
		sizer.font = font;
		// The font height is measured as the GUI height of a single "T"; the pixel sizing formulas
		// depend on it.
		_fontHeight = sizer.CalcSize(new GUIContent("T")).y;
		foreach(UITextElement line in _lines)
		{
			line.ChangeFont(font);	
		}
	}
	
	public void SetColor(Color color)
	{
		gameObject.renderer.material.color = color;
		foreach(UITextElement line in _lines)
		{
			line.SetColor(color);
		}
	}

	
	
	
	/* UIElement implementation */
	
	
	public override void SetPixelDimensions(float width, float height)
	{
		// Text size comes from the font and character size, so this override only logs an error.
		Debug.LogError("Using unimplemented method SetPixelDimensions for text");
	}
	
	public override Vector2 GetScreenDimensions()
	{
		return new Vector2(_textWidth, _textHeight);
	}

	public override Vector2 GetRelativeScreenDimensions()
	{
		return new Vector2(_textWidth/UIManager.EXPECTED_WIDTH, _textHeight/UIManager.EXPECTED_HEIGHT);
	}
	
	public static UITextElement CreateText(string text, string baseFontName, float pixelHeight, int maxChars = -1)
	{
		// Load the correct character size
		string fontType = "_";
		// Same size thresholds as CreateTextButton: 32 px with base "GRF" loads Fonts/GRF_smaller.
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
		
		return CreateText(text, font, pixelHeight, maxChars);
	}
	
	public static UITextElement CreateText(string text, Font font, float pixelHeight, int maxChars = -1)
	{
		// Prepare the text object
		GameObject prefab = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/UITextObject", typeof(GameObject)),
				Vector3.zero, Quaternion.identity);
		UITextElement text3d = prefab.GetComponent<UITextElement>();
		
		text3d.Initialize();
		text3d.ChangeFont(font);
		text3d.SetColor(Color.white);
		// The text height is the font's measured height, not the requested pixelHeight, so widths
		// from SetText scale with the font.
		text3d._textHeight = text3d._fontHeight;
		text3d._textMesh.characterSize = (pixelHeight * 0.2125f / text3d._fontHeight);

		text3d.gameObject.transform.eulerAngles = Vector3.zero;
		
		// The wrap width is set before the text, so SetText wraps it in a single pass.
		if(maxChars > 0)
		{
			text3d.SetMaxCharactersPerLine(maxChars);
		}
		
		text3d.SetText(text);

		return text3d;
	}
}
