/*
 * Serializable page item: optional text and an optional image, both placed at one relative screen
 * position.
 */
using UnityEngine;

[System.Serializable]
public class TutorialPageElement {
	public Vector2 _relativeScreenPosition;
	public string _text;
	public int _maxCharactersForText;
	public Texture _image;
	public Vector2 _textureSize;
	
	public Color _textColor = Color.black;
}
