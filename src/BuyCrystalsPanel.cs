/*
 * Shows a popup offering five crystal purchases and a close button. CreateCrystalPanel makes a
 * bare game object, adds this component, sets the popup flag, then initializes and shows it;
 * InitializeElement builds the layout. Each offer is three stacked elements: an icon, a button and
 * a text label. Only the buttons register the panel as listener, and HandleUIEvent maps each one
 * to a CrystalBuyer purchase call, while the close button sends a content request and destroys the
 * panel.
 */
using UnityEngine;

public class BuyCrystalsPanel : UIContainer, IUIHandler
{
	/// <summary>
	/// Fields with the same number belong to the same offer and are placed together on screen.
	/// </summary>
	private UI3DIcon _crystalIcon1;
	private UI3DIcon _crystalIcon2;
    private UI3DIcon _crystalIcon3;
    private UI3DIcon _crystalIcon4;
    private UI3DIcon _crystalIcon5;
	private ButtonUIElement _crystalButton1;
	private ButtonUIElement _crystalButton2;
    private ButtonUIElement _crystalButton3;
    private ButtonUIElement _crystalButton4;
    private ButtonUIElement _crystalButton5;
	private UITextElement _crystalText1;
	private UITextElement _crystalText2;
    private UITextElement _crystalText3;
    private UITextElement _crystalText4;
    private UITextElement _crystalText5;
    private ButtonUIElement _cancelButton;

    protected override void InitializeElement()
	{
        // Full-screen background, parented so it goes with the panel.
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/Monetization/Monetization Crystal Panel");
        background.SetToFullScreen(1f, true, false);
        background.transform.parent = this.transform;
        
        UITextElement titleText = UITextElement.CreateText("Need Crystals?", "GRF", 62, -1);
        titleText.SetColor(new Color(0.5f, 0.1f, 0.1f));
        titleText.SetRelativeScreenPosition(new Vector2(0.38f, 0.76f), 0.5f);
        titleText.transform.parent = this.transform;

        // All five icons use the same texture and differ only in position.
        _crystalIcon1 = UI3DIcon.Create3DIcon("UITextures/Monetization/CrystalBundleIcon");
        _crystalIcon2 = UI3DIcon.Create3DIcon("UITextures/Monetization/CrystalBundleIcon");
        _crystalIcon3 = UI3DIcon.Create3DIcon("UITextures/Monetization/CrystalBundleIcon");
        _crystalIcon4 = UI3DIcon.Create3DIcon("UITextures/Monetization/CrystalBundleIcon");
        _crystalIcon5 = UI3DIcon.Create3DIcon("UITextures/Monetization/CrystalBundleIcon");

        _crystalIcon1.SetPixelDimensions(256f, 128f);
        _crystalIcon2.SetPixelDimensions(256f, 128f);
        _crystalIcon3.SetPixelDimensions(256f, 128f);
        _crystalIcon4.SetPixelDimensions(256f, 128f);
        _crystalIcon5.SetPixelDimensions(256f, 128f);

        // Three offers fill the top row at y 0.57 and two the lower row at y 0.35. Each button
        // sits 0.05 right of its icon and each label 0.01 right of its button; for offer 1 that
        // gives icon 0.22, button 0.27 and label 0.28.
        _crystalIcon1.SetRelativeScreenPosition(new Vector2(0.22f, 0.57f), 0.5f);
        _crystalIcon2.SetRelativeScreenPosition(new Vector2(0.45f, 0.57f), 0.5f);
        _crystalIcon3.SetRelativeScreenPosition(new Vector2(0.68f, 0.57f), 0.5f);
        _crystalIcon4.SetRelativeScreenPosition(new Vector2(0.31f, 0.35f), 0.5f);
        _crystalIcon5.SetRelativeScreenPosition(new Vector2(0.59f, 0.35f), 0.5f);

        // Icons are not hittable so they take no clicks.
        _crystalIcon1.SetCanBeHit(false);
        _crystalIcon2.SetCanBeHit(false);
        _crystalIcon3.SetCanBeHit(false);
        _crystalIcon4.SetCanBeHit(false);
        _crystalIcon5.SetCanBeHit(false);
        
        _crystalIcon1.transform.parent = this.transform;
        _crystalIcon2.transform.parent = this.transform;
        _crystalIcon3.transform.parent = this.transform;
        _crystalIcon4.transform.parent = this.transform;
        _crystalIcon5.transform.parent = this.transform;
        
        // All five buttons share the same up and down textures.
        _crystalButton1 = ButtonUIElement.CreateButton("buttons/resurrect button small up","buttons/resurrect button small down",null);
        _crystalButton2 = ButtonUIElement.CreateButton("buttons/resurrect button small up","buttons/resurrect button small down",null);
        _crystalButton3 = ButtonUIElement.CreateButton("buttons/resurrect button small up","buttons/resurrect button small down",null);
        _crystalButton4 = ButtonUIElement.CreateButton("buttons/resurrect button small up","buttons/resurrect button small down",null);
        _crystalButton5 = ButtonUIElement.CreateButton("buttons/resurrect button small up","buttons/resurrect button small down",null);

        _crystalButton1.SetPixelDimensions(256f,128f);
        _crystalButton2.SetPixelDimensions(256f,128f);
        _crystalButton3.SetPixelDimensions(256f,128f);
        _crystalButton4.SetPixelDimensions(256f,128f);
        _crystalButton5.SetPixelDimensions(256f,128f);

        // The panel listens to each button, so its clicks arrive in HandleUIEvent.
        _crystalButton1.AddListener(this);
        _crystalButton2.AddListener(this);
        _crystalButton3.AddListener(this);
        _crystalButton4.AddListener(this);
        _crystalButton5.AddListener(this);

        _crystalButton1.SetRelativeScreenPosition(new Vector2(0.27f, 0.57f), 0.6f);
        _crystalButton2.SetRelativeScreenPosition(new Vector2(0.50f, 0.57f), 0.6f);
        _crystalButton3.SetRelativeScreenPosition(new Vector2(0.73f, 0.57f), 0.6f);
        _crystalButton4.SetRelativeScreenPosition(new Vector2(0.36f, 0.35f), 0.6f);
        _crystalButton5.SetRelativeScreenPosition(new Vector2(0.64f, 0.35f), 0.6f);

        _crystalButton1.transform.parent = this.transform;
        _crystalButton2.transform.parent = this.transform;
        _crystalButton3.transform.parent = this.transform;
        _crystalButton4.transform.parent = this.transform;
        _crystalButton5.transform.parent = this.transform;
        
        
        // Labels are fixed strings, set once here and never updated.
        _crystalText1 = UITextElement.CreateText("10", "GRF", 52, -1);
        _crystalText2 = UITextElement.CreateText("25", "GRF", 52, -1);
        _crystalText3 = UITextElement.CreateText("75", "GRF", 52, -1);
        _crystalText4 = UITextElement.CreateText("200", "GRF", 52, -1);
        _crystalText5 = UITextElement.CreateText("500", "GRF", 52, -1);

        _crystalText1.SetRelativeScreenPosition(new Vector2(0.28f, 0.57f), 0.5f);
        _crystalText2.SetRelativeScreenPosition(new Vector2(0.51f, 0.57f), 0.5f);
        _crystalText3.SetRelativeScreenPosition(new Vector2(0.74f, 0.57f), 0.5f);
        _crystalText4.SetRelativeScreenPosition(new Vector2(0.37f, 0.35f), 0.5f);
        _crystalText5.SetRelativeScreenPosition(new Vector2(0.65f, 0.35f), 0.5f);

     
        // Anchored middle-left, so each label starts at its position and runs right.
        _crystalText1.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _crystalText2.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _crystalText3.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _crystalText4.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _crystalText5.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);

        _crystalText1.SetColor(Color.black);
        _crystalText2.SetColor(Color.black);
        _crystalText3.SetColor(Color.black);
        _crystalText4.SetColor(Color.black);
        _crystalText5.SetColor(Color.black);

        // Labels are not hittable either, which leaves the buttons and the close button as the
        // only elements taking clicks.
        _crystalText1.SetCanBeHit(false);
        _crystalText2.SetCanBeHit(false);
        _crystalText3.SetCanBeHit(false);
        _crystalText4.SetCanBeHit(false);
        _crystalText5.SetCanBeHit(false);

        
        _crystalText1.transform.parent = this.transform;
        _crystalText2.transform.parent = this.transform;
        _crystalText3.transform.parent = this.transform;
        _crystalText4.transform.parent = this.transform;
        _crystalText5.transform.parent = this.transform;

        // Close button near the top-right corner, also routed to HandleUIEvent.
        _cancelButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down", null);
        _cancelButton.SetPixelDimensions(128f, 128f);
        _cancelButton.SetRelativeScreenPosition(new Vector2(.855f, .855f), 0.6f);
        _cancelButton.AddListener(this);
        _cancelButton.transform.parent = this.transform;

    }

	public void Init()
	{
	}

    /// <summary>
    /// Builds the panel from a new empty game object rather than a prefab, then initializes and
    /// shows it.
    /// </summary>
    public static BuyCrystalsPanel CreateCrystalPanel()
    {
		GameObject panel = new GameObject("BuyCrystalsPanel");
		
		BuyCrystalsPanel crystalPanel = panel.AddComponent<BuyCrystalsPanel>();
        // The popup flag is set before Initialize and Show.
        crystalPanel._shouldPopup = true;
		crystalPanel.Initialize();
		crystalPanel.Show();

        return crystalPanel;
    }

	/// <summary>
	/// Returns true for every event, including ones that are not button clicks.
	/// </summary>
	public bool HandleUIEvent(UIEvent e)
	{
        if (e.GetEventType() == UIEventType.ButtonClicked)	
		{
			// Each offer button makes one purchase call; the panel stays open afterwards.
			if (e.GetSource() == _crystalButton1) 
			{
				CrystalBuyer.BuyFiveCrystals();
			}
			
			else if (e.GetSource() == _crystalButton2) 
			{
				CrystalBuyer.BuyTenCrystals();
			}
			
			else if (e.GetSource() == _crystalButton3) 
			{
				CrystalBuyer.BuyTwentyFiveCrystals();
			}
			
			else if (e.GetSource() == _crystalButton4) 
			{
				CrystalBuyer.BuyFiftyCrystals();
			}
			
			else if (e.GetSource() == _crystalButton5)
			{
				CrystalBuyer.BuyOneHundredCrystals();
			}

            else if (e.GetSource() == _cancelButton)
            {
                // Sends a content request with the placement name "cancelcrystal", then destroys
                // the panel.
                PlayHavenManager.instance.ContentRequest("cancelcrystal");
                DestroyElement();
            }
		}

        return true;
	}
}
