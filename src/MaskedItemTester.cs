/*
 * Test harness for a MaskedTexture: Start sets it up at the position and size given in the
 * inspector, and Update applies the _advanceTexture and _setSize toggles.
 */
using UnityEngine;

public class MaskedItemTester : MonoBehaviour
{
	public MaskedTexture _elementToTest;
	public bool _advanceTexture;

	public Vector2 _startPosition;
	public Vector2 _startDimension;

	public float _size;
	public bool _setSize;

	// Use this for initialization
	void Start () 
	{
		if(_elementToTest == null)
			return;

		_elementToTest.Initialize();
		_elementToTest.SetRelativeScreenPosition(_startPosition, -1);
		_elementToTest.SetPixelDimensions(_startDimension.x, _startDimension.y);
		_elementToTest.Setup();
		_elementToTest.Show();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if(_advanceTexture)
		{
			// Clearing the flag makes each tick of the toggle act exactly once.
			_advanceTexture = false;
			_elementToTest.AdvanceSection();
		}

		if(_setSize)
		{
			_setSize = false;
			_elementToTest.SetCurrentSize(_size);
		}

	}
}
