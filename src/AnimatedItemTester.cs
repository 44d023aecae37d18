using UnityEngine;

/// <summary>
/// Places the element at screen centre at the expected full-screen pixel size to check how it
/// looks.
/// </summary>
public class AnimatedItemTester : MonoBehaviour
{
	public AnimatedUIElement _elementToTest;

	// Use this for initialization
	void Start () 
	{
		_elementToTest.Initialize();
		_elementToTest.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), -1);
		_elementToTest.SetPixelDimensions(UIManager.EXPECTED_WIDTH, UIManager.EXPECTED_HEIGHT);
		_elementToTest.Show();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
