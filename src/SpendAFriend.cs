/*
 * Popup that shows the player's slotted party friends as picture buttons, with a close button.
 * Picking a friend sends a MessageBoxAnswered event carrying that friend to the popup's listeners
 * and then destroys the popup. The close button destroys it without notifying anyone. A listener
 * has to be added to the returned popup to receive the choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpendAFriend : UIContainer, IUIHandler
{
    ButtonUIElement _cancelButton;
    public SpendAFriend() : base()
        {
        }


    public static SpendAFriend CreateSpendAFriend()
    {
        GameObject obj = new GameObject("Spend a Friend Popup");
        SpendAFriend ret = obj.AddComponent<SpendAFriend>();
        ret._shouldPopup = true;
        ret.Initialize();
        ret.Show();
        return ret;
    }

    protected override void InitializeElement()
    {
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/Social/Social Pause Background");
        background.SetPixelDimensions(1024, 256);
        background.SetRelativeScreenPosition(new Vector2(0.5f, 0.63f), 0.1f);
        background.transform.parent = transform;

        UITextElement titleText = UITextElement.CreateText("Spend a Friend", "GRF", 62, -1);
        titleText.SetColor(Color.black);
        titleText.SetRelativeScreenPosition(new Vector2(0.5f, 0.7f), 0.09f);
        titleText.transform.parent = transform;

        _cancelButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down", null);
        _cancelButton.SetPixelDimensions(128, 128);
        _cancelButton.SetRelativeScreenPosition(new Vector2(0.84f, 0.71f), 0.09f);
        _cancelButton.AddListener(this);
        _cancelButton.transform.parent = transform;

        List<SocialUser> friends = PartyManager.GetInstance().GetSlottedFriends();
        // Each friend gets a frame button and a picture, stepped 0.15 across from x 0.3. Friend 0
        // sits at 0.3, friend 2 at 0.6 and friend 4 at 0.9.
        for (int i = 0; i < friends.Count; ++i)
            {
            ButtonUIElement button = ButtonUIElement.CreateButton("UITextures/Social/image_frame", null, null);
            button.SetPixelDimensions(100, 100);
            button.SetRelativeScreenPosition(new Vector2(0.3f + i * 0.15f, 0.59f), 0.09f);
            // Stores the friend on the button, so the click event can hand it on through
            // e.GetObject().
            button.SetDataToPassAlong(friends[i]);
            button.transform.parent = transform;
            button.AddListener(this);

            UI3DIcon icon = UI3DIcon.Create3DIcon(friends[i].GetProfilePic());
            icon.SetPixelDimensions(58, 58);
            icon.SetRelativeScreenPosition(new Vector2(0.3f + i * 0.15f, 0.59f), 0.08f);
            // The picture is unhittable, so clicks fall through to the frame button underneath.
            icon.SetCanBeHit(false);
            icon.transform.parent = transform;
            }
    }

    public void Init()
    {
    }
    
    /// <summary>
    /// Any ButtonClicked event from a source other than the cancel button counts as a friend pick.
    /// The outgoing event is fetched from UIManager and re-initialized, with this popup as its
    /// source and the picked friend as its object. Returns true for every event.
    /// </summary>
    public bool HandleUIEvent(UIEvent e)
    {
        if( e.GetEventType() == UIEventType.ButtonClicked )
        {
            if (e.GetSource() == _cancelButton)
                {
                DestroyElement();
                }
            else
                {
                UIEvent changed = UIManager.GetInstance().GetNextUIEvent();
                changed.Init(UIEventType.MessageBoxAnswered);
                changed.SetSource(this);
                changed.SetObject(e.GetObject());
                // Listeners are notified before DestroyElement, so they receive the choice while
                // the popup still exists.
                NotifyListeners(changed, true);
                DestroyElement();
                }
        }
        return true;
    }

}
