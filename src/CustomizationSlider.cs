/*
 * Builds a sliding pane of item buttons for one item list. The buttons are laid out nine per page
 * in a three-by-three grid, with up and down arrows for paging and an X to close. CreateSlider
 * sets _items before Initialize, because InitializeElement creates one EquippableItemButton per
 * listed item, showing the end of each item's upgrade chain. DoShow reveals only the current page
 * and the arrows that lead to existing pages. Clicking an item opens an EquipBuyDialog, and Update
 * hides the pane while that dialog is not sliding and shows it while it is.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * This class is a standard Sliding Container that holds the locations that we ,ary find in our store
 **/
public class CustomizationSlider : SlidingPane, IGestureHandler, IUIHandler
{   
    // the standard collection of items we set our sliders to
    private List<UnlockableItem> _items;
    // the buttons that make up our items we wish to display
    private List<EquippableItemButton> _buttons;
    // the UP and DOWN and X to selct other pages
    private ButtonUIElement _upButton;
    private ButtonUIElement _downButton;
    private ButtonUIElement _cancelButton;

    // public reference needed by EquipItemDialog
    public PreBattleScreen _screenCameFrom;
    /// <summary>
    /// At most one dialog exists at a time: clicking another item destroys the previous dialog
    /// first.
    /// </summary>
    private EquipBuyDialog _activeDialog;

    //PAGINATION RULES
    private int _pages = 0; // how many pages or columns we have
    /// <summary>
    /// _pages holds the index of the last page, not a count, so a single page leaves it at 0. Page
    /// k shows buttons 9k to 9k+8.
    /// </summary>
    private int _currentPage = 0; // our current page we're looking at

    protected override void InitializeElement()
    {
        UI3DIcon backdrop = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_slide");
        backdrop.SetPixelDimensions(1024,1024);
        backdrop.SetRelativeScreenPosition(new Vector2(.5f, .55f), .2f);
        backdrop.transform.parent = transform;
        CalculateContainerSettings();

        _cancelButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down");
        _cancelButton.SetPixelDimensions(128, 128);
        _cancelButton.SetRelativeScreenPosition(new Vector2(.3f, .88f),.1f);
        _cancelButton.AddListener(this);
        _cancelButton.transform.parent = transform;

        _upButton = ButtonUIElement.CreateButton("UITextures/Customization_UI/UI/Customization_UI_arrow_up", "UITextures/Customization_UI/UI/Customization_UI_arrow_upPush");
        _upButton.SetPixelDimensions(128, 128);
        _upButton.SetRelativeScreenPosition(new Vector2(.6f, .85f), .03f);
        _upButton.AddListener(this);
        _upButton.transform.parent = transform;

        _downButton = ButtonUIElement.CreateButton("UITextures/Customization_UI/UI/Customization_UI_arrow_down", "UITextures/Customization_UI/UI/Customization_UI_arrow_downPush");
        _downButton.SetPixelDimensions(128, 128);
        _downButton.SetRelativeScreenPosition(new Vector2(.6f, .2f), .03f);
        _downButton.AddListener(this);
        _downButton.transform.parent = transform;

        _buttons = new List<EquippableItemButton>();

        GestureManager.GetInstance().AddGestureListener("Swipe", this);
        // Layout cursor: x steps through .4, .55 and .7 across a row, and y starts at .7 and drops
        // .2 per row. After the .3 row, a new page starts back at (.4, .7) and _pages grows by
        // one. With 20 items and none skipped, _pages ends at 2, giving pages of 9, 9 and 2
        // buttons.
        float currentRelativeX = .4f;
        float currentRelativeY = .7f;
        foreach (UnlockableItem item in _items)
        {
            // Items with a crystal price of 0 that are marked invisible get no button.
            if (item._crystalPrice == 0 && item.isVisible == false)
                continue;
            UnlockableItem displayItem = item;
            // Follows _upgradesToName through the store until it reaches an item that is not
            // upgraded, and the button shows that item.
            while (displayItem.isUpgraded)
            {
                displayItem = ItemStoreDataBase.getInstance().getItem(displayItem._upgradesToName);
            }
            EquippableItemButton b = EquippableItemButton.CreateButton(displayItem, this);

            b.SetRelativeScreenPosition(new Vector2(currentRelativeX, currentRelativeY), .1f);
            b.SetCustomRelativeCollisionBoundary(new Vector2(.13f, 0.17f));
            b.transform.parent = transform;
            b.Show();

            _buttons.Add(b);

            // The cursor is not advanced once the button count equals the item count. Because of
            // this, a full last page does not bump _pages: 9 items leave it at 0.
            if (_buttons.Count != _items.Count)
            {
                if (currentRelativeX < .6f)
                {
                    currentRelativeX += .15f;
                }
                else if (currentRelativeY != .3f)
                {
                    currentRelativeX = .4f;
                    currentRelativeY -= .2f;
                }
                else
                {
                    _pages++;
                    currentRelativeX = .4f;
                    currentRelativeY = .7f;
                }
            }

       


        }
       
        
        // The starting point (1.5, .55) is off the right edge and matches the position
        // CustomizationMenu gives the slider. (.67, .55) is passed as the second position.
        InitializeSlider(new Vector2(1.5f, .55f), new Vector2(.67f, .55f), 0.5f, 0, 0.10f, false);
    }

    protected override void DoShow()
    {        
        
  
        //go through and hide all of the buttons
        for (int i = 0; i < _buttons.Count; i++)
        {
            // Every button and arrow is hidden and made unhittable first, so buttons from the
            // previous page cannot be clicked after paging.
            _buttons[i].Hide();
            _buttons[i].setCanHit(false);
        }
        _upButton.Hide();
        _upButton.SetCanBeHit(false);
        _downButton.Hide();
        _downButton.SetCanBeHit(false);


        // Shows indices 9*page through 9*page+8, stopping at the end of the list. For example,
        // page 1 of 20 buttons shows indices 9 to 17.
        for (int i = _currentPage * 9; i < (_currentPage + 1) * 9; i++ )
        {
            if (i < _buttons.Count)
            {
                _buttons[i].Show();
                _buttons[i].setCanHit(true);
            }

        }

        // Up appears on any page after the first. Down appears until the last page index, _pages.
        if (_currentPage > 0)
        {
            _upButton.Show();
            _upButton.SetCanBeHit(true);
        }

        if (_currentPage < _pages)
        {
            _downButton.Show();
            _downButton.SetCanBeHit(true);
        }

        // Unity's bool conversion is false for an unassigned or destroyed screen. Otherwise the
        // screen's weapon icons refresh each time the pane is shown.
        if (_screenCameFrom)
        {
            _screenCameFrom.UpdateWeaponIcons();
        }

    }


     public bool HandleGestureEvent(GestureEvent e)
    {
        // While the abilities pane is open, a swipe only closes it. Otherwise a right swipe slides
        // this pane out, but only when no dialog exists or the dialog has been destroyed.
        if (HomePanel.GetInstance()._abilitiesPane.IsShowing())
        {
            HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
        }
        else
        {
            if (e.GetEventType() == GestureEventType.SwipeRight && _activeDialog == null)
            {
                FinishSlide();
            }
            else if (e.GetEventType() == GestureEventType.SwipeRight && _activeDialog.Equals(null))
            {
                FinishSlide();
            } 
        }
        return true;       
    }

     private void Update()
     {
         base.Update();
         // Returns early when there is no dialog or it has been destroyed. The pane then hides
         // while the dialog is not sliding and reappears while it is.
         if (_activeDialog == null)
             return;
         if (_activeDialog.Equals(null))
         {
             return;
         } 
         if (!_activeDialog.IsSliding() && IsShowing())
         {
             Hide();
         }
         else if (_activeDialog.IsSliding() && !IsShowing())
         {
             Show();
         }
     }

    /// <summary>
    /// HandleUIEvent: Reacts to the cancel, paging and item buttons
    /// </summary>
    /// <param name="e">the UI event</param>
    public bool HandleUIEvent(UIEvent e)
    {
        if (e.GetEventType() == UIEventType.ButtonClicked)
        {
            // Any click also closes the abilities pane.
            HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
            if (e.GetSource() == _cancelButton)
            {
                // Cancel slides the pane out and removes the swipe listener immediately rather
                // than waiting for DoDestroy.
                FinishSlide(true);
                if (GestureManager.Exists())
                {
                    GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
                }
            }
            
            else if (e.GetSource() == _upButton)
            {
                // There is no bounds check here. DoShow makes up hittable only after page 0 and
                // down only before _pages, so paging stays within 0.._pages.
                _currentPage--;
                Show();

            }
            else if (e.GetSource() == _downButton)
            {
                _currentPage++;
                Show();
            }
   
            else
            {            
                // Any other source is treated as an item button whose event object is the
                // UnlockableItem.
                UnlockableItem item = (UnlockableItem)(e.GetObject());
                if (_activeDialog == null)
                {
                    _activeDialog = EquipBuyDialog.CreateEquipBuyDialog(item);
                    _activeDialog.SetRelativeScreenPosition(new Vector2(1.5f, .55f), .6f);
                    // The dialog is parented to this pane's parent, not to the pane itself. It
                    // starts at (1.5, .55), the same off-screen point the pane uses.
                    _activeDialog.transform.parent = transform.parent;
                }
                else
                {
                    Destroy(_activeDialog.gameObject);
                    _activeDialog = EquipBuyDialog.CreateEquipBuyDialog(item);
                    _activeDialog.SetRelativeScreenPosition(new Vector2(1.5f, .55f), .6f);
                    _activeDialog.transform.parent = transform.parent;
                }
            }
            
        }
        return true;
    }

    /// <summary>
    /// Removes the swipe listener. When a pre-battle screen is set, it also hides the resource
    /// panel, closes the abilities pane and tells the screen that equipping has finished.
    /// </summary>
    public override void DoDestroy()
    {
        if (GestureManager.Exists())
        {
            GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
        }
        if (_screenCameFrom)
        {
            ResourcePanel.GetInstance().Hide();
            // lets update the attack list
            HomePanel.GetInstance()._abilitiesPane.FinishSlide(false);
            _screenCameFrom.EquippingFinished();
        }

    }

    public void Init()
    {

    }

    //STATIC METHODS

    /// <summary>
    /// CreateSlider: Instantiates the slider from the prefab and returns it to be added along with sliding in
    /// </summary>
    /// <returns> the slider that has been created </returns>
    public static CustomizationSlider CreateSlider(List<UnlockableItem> items)
    {
        GameObject g = new GameObject("CustomSlider");
        CustomizationSlider s = (CustomizationSlider)g.AddComponent(typeof(CustomizationSlider));
        // _items must be set before Initialize, because InitializeElement builds the buttons from
        // it. StartSlide(false) then starts the pane moving.
        s._items = items;
        s.Initialize();
        s.StartSlide(false);
        return s;
    }


}
