/*
 * Builds the full-screen equipment menu. It moves the current player into an enlarged preview
 * pose, lays out nine category buttons in a three-by-three grid plus a back button and an
 * abilities button, and listens for button clicks and swipes. A category click fetches the
 * matching items from ItemStoreDataBase and opens one CustomizationSlider at a time, held in
 * _activeSlider. While that slider exists, further category clicks do nothing. The player's
 * original position and rotation are saved in InitializeElement. The back button and DoDestroy
 * restore them, and DoDestroy also resets the scale, saves the game and removes the swipe
 * listener.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class that implemants the UI for the script. This class is a component, that gets added to a GameObject
/// </summary>
public class CustomizationMenu : UIContainer, IGestureHandler, IUIHandler
{
    // private refrences
    private ButtonUIElement _headCatagory;
    private ButtonUIElement _torsoCatagory;
    private ButtonUIElement _legsCatagory;
    private ButtonUIElement _handsCatagory;
    private ButtonUIElement _feetCatagory;
    private ButtonUIElement _weaponsCatagory;
    private ButtonUIElement _jewleryCatagory;
    private ButtonUIElement _sheildsCatagory;
    private ButtonUIElement _customizationsCatagory;
    private ButtonUIElement _openFeintButton;

    public ButtonUIElement _backButton;  

    private UI3DIcon _headIcon;
    private UI3DIcon _torsoIcon;
    private UI3DIcon _legsIcon;
    private UI3DIcon _handsIcon;
    private UI3DIcon _feetIcon;
    private UI3DIcon _weaponsIcon;
    private UI3DIcon _jewleryIcon;
    private UI3DIcon _sheildsIcon;
    private UI3DIcon _customizationsIcon;

    /// <summary>
    /// The one slider currently open. The slider is a Unity component, so Unity's overloaded null
    /// comparison treats a destroyed slider as null, and once it is destroyed the category buttons
    /// can open a new one.
    /// </summary>
    private CustomizationSlider _activeSlider;

    /// <summary>
    /// Must be assigned before the back button is pressed, because that handler reads its _enemy
    /// and _enemyStats without a null check.
    /// </summary>
    public PreBattleScreen _screenCameFrom;

    /// <summary>
    /// Captured when the menu opens so the back button and DoDestroy can return the player to where
    /// it stood. Scale is not saved: DoDestroy simply sets it back to 1.
    /// </summary>
    private Vector3 oldPlayerPos;
    private Quaternion oldRotation;
    // Use this for initialization
    protected override void InitializeElement()
    {
        UI3DIcon menuBG = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_BG");
        menuBG.SetToFullScreen(7.4f);
        menuBG.transform.parent = this.transform;

        PlayerData player = GameManager.GetCurrentPlayer();
        oldPlayerPos = player.transform.position;
        oldRotation = player.transform.rotation;
        // Parks the player at relative screen point (.23, .25), which is left of the category
        // grid. The player is turned to 190 degrees about Y, scaled by 6 and plays its "store"
        // animation.
        player.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(.23f, .25f), 5);
        player.transform.eulerAngles = new Vector3(5, 190, 0);
        player.transform.localScale = new Vector3(6f, 6f, 6f);
        player.transform.FindChild("model").GetComponent<Animation>().Play("store");

        // All nine category buttons use the same texture, passed as the second texture with null
        // for the first.
        _headCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _torsoCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _legsCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _handsCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _feetCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _weaponsCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _jewleryCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _sheildsCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _customizationsCatagory = ButtonUIElement.CreateButton(null, "UITextures/Customization_UI/UI/buttons/button_new_down");
        _backButton = ButtonUIElement.CreateButton("UITextures/PausePanel/BackButton_Up", "UITextures/PausePanel/BackButton_Down");

        _headCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _torsoCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _legsCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _handsCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _feetCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _weaponsCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _jewleryCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _sheildsCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));
        _customizationsCatagory.SetCustomCollisionBoundary(new Vector2(200, 200));

        _headCatagory.AddListener(this);
        _torsoCatagory.AddListener(this);
        _legsCatagory.AddListener(this);
        _handsCatagory.AddListener(this);
        _feetCatagory.AddListener(this);
        _weaponsCatagory.AddListener(this);
        _jewleryCatagory.AddListener(this);
        _sheildsCatagory.AddListener(this);
        _customizationsCatagory.AddListener(this);
        _backButton.AddListener(this);

        _headCatagory.SetPixelDimensions(256, 256);
        _torsoCatagory.SetPixelDimensions(256, 256);
        _legsCatagory.SetPixelDimensions(256, 256);
        _handsCatagory.SetPixelDimensions(256, 256);
        _feetCatagory.SetPixelDimensions(256, 256);
        _weaponsCatagory.SetPixelDimensions(256, 256);
        _jewleryCatagory.SetPixelDimensions(256, 256);
        _sheildsCatagory.SetPixelDimensions(256, 256);
        _customizationsCatagory.SetPixelDimensions(256, 256);
        _backButton.SetPixelDimensions(128, 128);

        // Relative screen positions: row y .3 holds hands, feet and legs; row y .5 holds shields,
        // torso and weapons; row y .7 holds jewelry, head and customizations. The columns sit at x
        // .6, .75 and .9.
        _handsCatagory.SetRelativeScreenPosition(new Vector2(.6f, .3f), 2f);
        _feetCatagory.SetRelativeScreenPosition(new Vector2(.75f, .3f), 2f);
        _legsCatagory.SetRelativeScreenPosition(new Vector2(.9f, .3f), 2f);

        _sheildsCatagory.SetRelativeScreenPosition(new Vector2(.6f, .5f), 2f);
        _torsoCatagory.SetRelativeScreenPosition(new Vector2(.75f, .5f), 2f);
        _weaponsCatagory.SetRelativeScreenPosition(new Vector2(.9f,.5f), 2f);

        _jewleryCatagory.SetRelativeScreenPosition(new Vector2(.6f, .7f), 2f);
        _headCatagory.SetRelativeScreenPosition(new Vector2(.75f, .7f), 2f);
        _customizationsCatagory.SetRelativeScreenPosition(new Vector2(.9f, .7f), 2f);
        _backButton.SetRelativeScreenPosition(new Vector2(.05f, .075f), .01f);

        //add elements
        _sheildsCatagory.transform.parent = transform;
        // Parenting every element under the menu's transform keeps them in its hierarchy, so in
        // Unity they move with the menu and are destroyed with it.
        _feetCatagory.transform.parent = transform;
        _legsCatagory.transform.parent = transform;
        _handsCatagory.transform.parent = transform;
        _torsoCatagory.transform.parent = transform;
        _weaponsCatagory.transform.parent = transform;
        _jewleryCatagory.transform.parent = transform;
        _headCatagory.transform.parent = transform;
        _customizationsCatagory.transform.parent = transform;
        _backButton.transform.parent = transform;

        // This button toggles the abilities pane; HandleUIEvent checks it before anything else.
        _openFeintButton = ButtonUIElement.CreateButton("UITextures/PausePanel/PlayerStatusButton_Up", "UITextures/PausePanel/PlayerStatusButton_Down");
        _openFeintButton.SetRelativeScreenPosition(new Vector2(.95f, .075f), .1f);
        _openFeintButton.SetPixelDimensions(148, 148);
        _openFeintButton.AddListener(this);
        _openFeintButton.transform.parent = transform;

        // Paired with RemoveGestureListener in DoDestroy, so the gesture manager stops calling the
        // menu once it is torn down.
        GestureManager.GetInstance().AddGestureListener("Swipe",this);
        CalculateContainerSettings();
    }

    /// <summary>
    /// Every path returns true. While a slider is open, the swipe is left to the slider, which
    /// registers its own swipe listener. Otherwise a swipe closes the abilities pane if it is
    /// showing.
    /// </summary>
    public bool HandleGestureEvent(GestureEvent e)
    {
        if (_activeSlider != null)
        {
            if (!_activeSlider.Equals(null))
            {
                return true;
            }
            return true;
        }
        else
        {
            if (HomePanel.GetInstance()._abilitiesPane.IsShowing())
            {
                HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
            }
            return true;
        }
    }

    public bool HandleUIEvent(UIEvent e)
    {
        if (e.GetEventType() == UIEventType.ButtonClicked )
        {
            // Handled before the _activeSlider check, so the abilities button keeps working while
            // a slider is open. It closes the pane if the pane is showing; otherwise it fills the
            // pane.
            if (e.GetSource().Equals(_openFeintButton))
            {
                if (HomePanel.GetInstance()._abilitiesPane.IsShowing())
                {
                    HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
                }

                else
                {

                    HomePanel.GetInstance().FillAbilitiesPane();
                }
                return true;
            }
            // The back button re-shows the pre-battle screen's enemy and its stats, hides the
            // resource panel, restores the saved pose, closes the abilities pane and destroys the
            // menu. There is no return here, so control continues to the checks below.
            if (e.GetSource().Equals(_backButton) )
            {
                //show enemy back
                _screenCameFrom._enemy.gameObject.SetActiveRecursively(true);
				_screenCameFrom._enemyStats.Show();

                //kill stats
                ResourcePanel.GetInstance().Hide();

                /// unset player position
                PlayerData player = GameManager.GetCurrentPlayer();
                player.transform.position = oldPlayerPos;
                player.transform.rotation = oldRotation;
                player.transform.FindChild("model").GetComponent<Animation>().Play("store");

                HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
                DestroyElement();
            }    
        }    
       
            
        // With a slider open, no new slider is created, so at most one is ever open.
        if (_activeSlider != null)
        {
            return true;
        }


        if (e.GetEventType() == UIEventType.ButtonClicked)
        {
            // Every category click first closes the abilities pane, then selects the mount
            // locations whose items fill the new slider.
            HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
            if(e.GetSource().Equals(_headCatagory))
            {
                _activeSlider = createSlider(MountLocation.Head);

            } 
            else if (e.GetSource().Equals(_torsoCatagory))
            {
                _activeSlider = createSlider(MountLocation.Torso);

            } 
            else  if (e.GetSource().Equals(_legsCatagory))
            {
                _activeSlider = createSlider(MountLocation.Legs);

            } 
            else  if (e.GetSource().Equals(_handsCatagory))
            {
                _activeSlider = createSlider(MountLocation.Hands);

            }
            else  if (e.GetSource().Equals(_feetCatagory))
            {
                _activeSlider = createSlider(MountLocation.Feet);

            } 
            else  if (e.GetSource().Equals(_weaponsCatagory))
            {
                _activeSlider = createSlider(MountLocation.Weapons);

            } 
            else  if (e.GetSource().Equals(_jewleryCatagory))
            {
                // Jewelry combines ring and necklace items into one slider, rings first.
                List<MountLocation> locations = new List<MountLocation>();
                locations.Add(MountLocation.Rings);
                locations.Add(MountLocation.Necklace);
                _activeSlider = createSlider(locations);

            }
            else  if (e.GetSource().Equals(_sheildsCatagory))
            {
                _activeSlider = createSlider(MountLocation.Shields);

            }
            else  if (e.GetSource().Equals(_customizationsCatagory))
            {
                // Customizations gathers eyes, eyebrows, hair and mouth items in that order.
                List<MountLocation> locations = new List<MountLocation>();
                locations.Add(MountLocation.Eyes);
                locations.Add(MountLocation.EyeBrows);
                locations.Add(MountLocation.Hair);
                locations.Add(MountLocation.Mouth);
                _activeSlider = createSlider(locations);

            }           
        }
        return true;
    }

    public void Init()
    {
      
    }

    protected override void DoShow()
    {
        _backButton.Hide();
    }

    /// <summary>
    /// Undoes InitializeElement: the scale goes back to 1 (the menu set 6), the saved position and
    /// rotation return, and the idle animation plays. It then saves the game, removes the swipe
    /// listener and unloads unused assets before the base teardown runs.
    /// </summary>
    public override void DoDestroy()
    {
        if (GameManager.Exists())
        {
            PlayerData player = GameManager.GetCurrentPlayer();
            if (player != null)
            {
                player.transform.localScale = new Vector3(1f, 1f, 1f);
                player.transform.position = oldPlayerPos;
                player.transform.rotation = oldRotation;
                player.transform.FindChild("model").GetComponent<Animation>().Play("idle");
            }
        }
        GameManager.GetInstance().SaveGame();

        if (GestureManager.Exists())
        {
            GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
        }

        if (AssetLoader.Exists() )
        {
            AssetLoader.GetInstance().UnloadUnused();
        }
        base.DoDestroy();
    }

    /// <summary>
    /// Unloads unused assets, then builds a slider from a single location's items. The relative x
    /// of 1.5 lies past the right edge of the 0..1 screen range, and
    /// CustomizationSlider.CreateSlider starts its slide from there. Parenting the slider to the
    /// menu ties its lifetime to the menu.
    /// </summary>
    private CustomizationSlider createSlider(MountLocation type)
    {
        AssetLoader.GetInstance().UnloadUnused();
        CustomizationSlider s = CustomizationSlider.CreateSlider(ItemStoreDataBase.getInstance().getItemsOfType(type));
        s.SetRelativeScreenPosition(new Vector2(1.5f, .55f));
        s.transform.parent = transform;
        s.Show();
        return s;
    }

    /// <summary>
    /// Concatenates the item list of each location, in list order, into one list. Unlike the
    /// single-location overload, it does not unload unused assets first.
    /// </summary>
    private CustomizationSlider createSlider(List<MountLocation> types)
    {
        List<UnlockableItem> sumList = new List<UnlockableItem>();
        foreach (MountLocation type in types)
        {
            List<UnlockableItem> subList = ItemStoreDataBase.getInstance().getItemsOfType(type);
            foreach (UnlockableItem item in subList)
            {
                sumList.Add(item);
            }
        }
        CustomizationSlider s = CustomizationSlider.CreateSlider(sumList);
        s.SetRelativeScreenPosition(new Vector2(1.5f, .55f));
        s.transform.parent = transform;
        s.Show();
        return s;
    }
}
