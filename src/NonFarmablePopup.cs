/*
 * Shows a modal popup for an item found in a maze that cannot be kept until the maze is completed.
 * The popup has the item's 3D icon, name, flavor text, a category heading and an OK button.
 * CreatePopup is the entry point: it makes a new GameObject, attaches the popup, stores the item
 * and the unpause flag, then initializes and shows it. InitializeElement builds every child from
 * the item's MountableData and parents them under this container. Clicking OK can unpause the
 * game, then destroys the popup and asks the asset loader to unload unused assets.
 */
using UnityEngine;

public class NonFarmablePopup : UIContainer, IUIHandler
{
    private UITextElement _youFound;
    private UITextElement _itemName;
    private UITextElement _flavorText;
    private UITextElement _disclaimer;
    private UITextElement _okText;
    private ButtonUIElement _okButton;
    private UI3DIcon _icon;

    /// <summary>
    /// Supplies the name, flavor text, icon and category. It must be non-null and carry a
    /// MountableData component before initialization, because InitializeElement reads both
    /// directly.
    /// </summary>
    private UnlockableItem _item;
    /// <summary>
    /// When true, closing the popup calls GameStateManager UnPause; CreatePopup defaults it to
    /// true.
    /// </summary>
    private bool unpause;
    //Can't be recycled, uses 2 heavy textures

    public NonFarmablePopup() : base()
    {
    }

    protected override void InitializeElement()
    {
        UI3DIcon _background1 = UI3DIcon.Create3DIcon("UITextures/FindItem/FindItemPopup");
        _background1.SetPixelDimensions(1280f, 800f);
        _background1.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.5f);
        _background1.transform.parent = transform;

        _youFound = UITextElement.CreateText("You Found:", "GRF", 62f, -1);
        _itemName = UITextElement.CreateText(_item.GetComponent<MountableData>()._itemName, "GRF", 84f, -1);
        _flavorText = UITextElement.CreateText(_item.GetComponent<MountableData>()._flavorText, "GRF", 42f, -1);
        _disclaimer = UITextElement.CreateText("This item will become available once the maze is completed", "GRF", 32f, -1);

        _youFound.SetRelativeScreenPosition(new Vector2(0.5f, 0.77f), 0.4f);
        _itemName.SetRelativeScreenPosition(new Vector2(0.5f, 0.68f), 0.4f);
        _flavorText.SetRelativeScreenPosition(new Vector2(0.28f, 0.55f), 0.4f);
        _disclaimer.SetRelativeScreenPosition(new Vector2(0.5f, 0.35f), 0.4f);

        _flavorText.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _flavorText.SetMaxCharactersPerLine(50);

        _youFound.SetColor(Color.black);
        _itemName.SetColor(Color.black);
        _flavorText.SetColor(Color.black);
        _disclaimer.SetColor(Color.black);

        _youFound.transform.parent = transform;
        _itemName.transform.parent = transform;
        _flavorText.transform.parent = transform;
        _disclaimer.transform.parent = transform;

        _okText = UITextElement.CreateText("OK", "GRF", 62f, -1);
        _okText.SetRelativeScreenPosition(new Vector2(0.5f, 0.26f), 0.3f);
        // The label sits at the same screen point as the red button below it. It is made
        // unhittable so that clicks on the word "OK" reach the button.
        _okText.SetCanBeHit(false);
        _okText.transform.parent = transform;

        _okButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
        _okButton.SetPixelDimensions(256.0f, 128.0f);
        _okButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.26f), 0.4f);
        _okButton.AddListener(this);
        _okButton.transform.parent = transform;

        _icon = UI3DIcon.Create3DIcon(_item.getIcon());
        _icon.SetPixelDimensions(256, 256);
        _icon.SetRelativeScreenPosition(new Vector2(0.19f, 0.5f), 0.4f);
        _icon.transform.parent = transform;

        // The heading replaces "You Found:". Artifact takes precedence over any mount location and
        // also gets a collection-specific disclaimer. Locations not tested here keep the default
        // "You Found:" text.
        if (_item._artifact)
        {
            _youFound.SetText("Artifact");
            _disclaimer.SetText("This item will be added to your collection once the maze is completed");
        }
        else if (_item.GetComponent<MountableData>()._location == MountLocation.Hands || _item.GetComponent<MountableData>()._location == MountLocation.Head || _item.GetComponent<MountableData>()._location == MountLocation.Legs || _item.GetComponent<MountableData>()._location == MountLocation.Torso)
        {
            _youFound.SetText("Armor");
        }
        else if (_item.GetComponent<MountableData>()._location == MountLocation.Necklace || _item.GetComponent<MountableData>()._location == MountLocation.Rings)
        {
            _youFound.SetText("Jewlery");
        }
        else if (_item.GetComponent<MountableData>()._location == MountLocation.Weapons)
        {
            _youFound.SetText("Weapon");
        }
        else if (_item.GetComponent<MountableData>()._location == MountLocation.Shields)
        {
            _youFound.SetText("Shield");
        }
    }

    public void SetDisclaimerText(string text)
    {
        _disclaimer.SetText(text);
    }

    public void Init() { }

    public bool HandleUIEvent(UIEvent e)
    {
        // There is no source check, so any button click reaching this handler closes the popup.
        // Only the OK button registers this popup as a listener.
        if (e.GetEventType() == UIEventType.ButtonClicked)
        {
            if (unpause)
            {
                GameStateManager.GetInstance().UnPause();
            }
            // The popup is destroyed before UnloadUnused, so its heavy textures are no longer in
            // use when unused assets are unloaded.
            DestroyElement();
            AssetLoader.GetInstance().UnloadUnused();
        }
        // Returns true for every event, including events that are not clicks.
        return true;
    }

    public static NonFarmablePopup CreatePopup(UnlockableItem item, bool unpause = true)
    {
        GameObject gameObject = new GameObject(item.name);
        NonFarmablePopup popup = gameObject.AddComponent<NonFarmablePopup>();
        popup._item = item;
        popup.unpause = unpause;
        // These fields are set on the instance before Initialize and Show run, so
        // InitializeElement already sees the item.
        popup._shouldPopup = true;
        popup.Initialize();
        popup.Show();
        return popup;
    }
}
