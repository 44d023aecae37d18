/*
 * Shows one button whose texture reflects the movement mode and changes on each click. Its
 * starting state comes from the TapControl on the Player-tagged object. AdvanceButton keeps the
 * index at 0 or 1, wrapping back to 0.
 */
using UnityEngine;

/// <summary>
/// A button that allows you to visually cycle through the movement modes
/// </summary>
[AddComponentMenu("UI/Cycling Nav Button")]
public class CyclingNavButton : UIContainer, IUIHandler {

    // button
    private ButtonUIElement _navButton;
    // local state copy
    private int _currentButtonType;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void Init()
    {

    }

    public ButtonUIElement GetButton()
    {
        return _navButton;
    }

    protected override void InitializeElement()
    {
        _navButton = ButtonUIElement.CreateButton("UITextures/FlagButton");
        _navButton.SetPixelDimensions(128, 128);
        _navButton.gameObject.transform.parent = transform;
        _navButton.AddListener(this);

        // sets the intial state according to the previous
        int intialState = (int)GameObject.FindGameObjectWithTag("Player").GetComponent<TapControl>().movementMode;
        // Requires an object tagged Player with a TapControl at initialization. Its movementMode,
        // cast to int, picks the starting texture.
        AdvanceButton(intialState);

    }

    public bool HandleUIEvent(UIEvent e)
    {
        UIEventType type = e.GetEventType();
        switch (type)
        {
            case UIEventType.ButtonClicked:
                AdvanceButton();
                break;
            default:
                break;

        }
        // Returns false for every event, including clicks.
        return false;
    }

    private void AdvanceButton( int specifiedIndex = -1 )
    {
        
        // -1 means advance by one; any other value is used as given. Values above 1 wrap to 0 and
        // negative values become 0. For example, a click at 1 goes to 0, and an initial mode of 3
        // also ends at 0.
        if (specifiedIndex == -1)
            _currentButtonType++;
        else
            _currentButtonType = specifiedIndex;

        if (_currentButtonType > 1)
        {
            _currentButtonType = 0;
        }
        if (_currentButtonType < 0)
        {
            _currentButtonType = 0;
        }    
        
        switch (_currentButtonType)
        {
            case 0:
                _navButton.ResetTextures("UITextures/PlayerRelativeButton", "UITextures/PlayerRelativeButtonPress");
                break;
            case 1:
                _navButton.ResetTextures("UITextures/VirtualPadButton", "UITextures/VirtualPadButtonPress");
                break;
            case 2:
                _navButton.ResetTextures("UITextures/FlagButton", "UITextures/FlagButtonPress");
                break;
            case 3:          
                _navButton.ResetTextures("UITextures/AccelerometerButton", "UITextures/AccelerometerButtonPress");
                break;
        }
           
        

    }
  
   

    /// <summary>
    /// Creates the GameObject from the prefab, use instead of AddComponent or new GameObject to create new GameObjects in runtime.
    /// </summary>
    public static CyclingNavButton Create()
    {
        // Instantiates the prefab at the origin, then calls Initialize so the child button is
        // built before the caller uses it.
        GameObject g = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/CyclingNavButton", typeof(GameObject)), Vector3.zero, Quaternion.identity) ;
        CyclingNavButton p = g.GetComponent<CyclingNavButton>();
        p.Initialize();
        return p;
    }


}
