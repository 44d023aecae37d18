/*
 * Builds one row of the party-selection list for a single social user: a framed profile picture, a
 * name button, a status icon over a checkbox, and a text slot for the time until next use.
 * CreateInstance sets the user before Initialize, so InitializeElement can read it. Clicking the
 * name opens a FullUserDisplay for that user. Outside the maze, a mouse-up elsewhere on the row
 * can toggle the user's party slot through PartyManager, refresh the icon and re-show the owning
 * FriendList.
 */
using UnityEngine;

using System;

public class FriendDisplay : UIContainer, IUIHandler
{
    private UITextButton _userName;
    private UI3DIcon _profilePic;
    private UI3DIcon _statusIcon;
    private UITextElement _useString;
    private UI3DIcon _statusIconBG;

    /// <summary>
    /// Only CreateInstance assigns this. InitializeElement and both handlers dereference it, so a
    /// row built any other way has no user to read.
    /// </summary>
    private SocialUser _user;

    public FriendDisplay()
    {
    }

    protected override void InitializeElement()
    {
        //Create The Images/Buttons:
        _profilePic = UI3DIcon.Create3DIcon(_user.GetProfilePic());
        // The picture and the frame below use the same relative point, so the picture appears
        // inside the frame. They differ only in the last argument, 0.4 against 0.5.
        _profilePic.SetPixelDimensions(58, 58);
        _profilePic.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.4f);
        _profilePic.transform.parent = transform;
        _profilePic.AddListener(this);

        UI3DIcon _picFrame = UI3DIcon.Create3DIcon("UITextures/Social/image_frame");
        _picFrame.SetPixelDimensions(100, 100);
        _picFrame.SetCanBeHit(false);
        _picFrame.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.5f);
        _picFrame.transform.parent = transform;

        // The checkbox uses the same point (0.43, 0.5) as the status icon, so the two overlap. It
        // cannot be hit but still registers this row as a listener.
        _statusIconBG = UI3DIcon.Create3DIcon("UITextures/Social/Social Checkbox");
        _statusIconBG.SetPixelDimensions(64, 64);
        _statusIconBG.SetCanBeHit(false);
        _statusIconBG.SetRelativeScreenPosition(new Vector2(0.43f, 0.5f), 0.6f);
        _statusIconBG.transform.parent = transform;
        _statusIconBG.AddListener(this);

        // The user object rides along as the button's payload, and HandleUIEvent reads it back
        // with GetObject when the name is clicked.
        _userName = UITextButton.CreateTextButton("" + _user.GetName(), "GRF", 32);
        _userName.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _userName.SetColor(Color.black);
        _userName.SetDownColor(Color.blue);
        _userName.SetDataToPassAlong(_user);
        _userName.SetRelativeScreenPosition(new Vector2(0.55f, 0.5f), 0.5f);
        _userName.AddListener(this);
        _userName.transform.parent = transform;

        // This text starts empty and only updateTimer writes to it. It therefore stays blank
        // unless the user is active but not slottable.
        _useString = UITextElement.CreateText("", "GRF", 32);
        _useString.SetColor(Color.black);
        _useString.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Right);
        _useString.SetRelativeScreenPosition(new Vector2(0.4f, 0.5f),0.5f);
        _useString.transform.parent = transform;

        // The row listens to itself as well as to the children registered above.
        AddListener(this);
        _statusIcon = null;

        // Exactly one status icon is always created: a star for active friends that can be
        // slotted, a stopwatch during cooldown, a lock for inactive friends. The placement below
        // relies on it being non-null.
        if (_user.IsActive())
        {
            if (_user.IsSlottable())
            {
                if (PartyManager.GetInstance().IsFriendSlotted(_user))
                {
                    _statusIcon = UI3DIcon.Create3DIcon("UITextures/Social/star");
                    _statusIcon.SetPixelDimensions(100, 100);
                }
                else
                {
                    // An active, slottable, unslotted user still gets a star, but hidden and
                    // barred from showing. reSetUpStatusIcon can later reveal it by flipping flags
                    // instead of creating a new icon.
                    _statusIcon = UI3DIcon.Create3DIcon("UITextures/Social/star");
                    _statusIcon.SetPixelDimensions(100, 100);
                    _statusIcon.SetCanBeShown(false);
                }
            }
            else
            {
                // updateTimer only writes text into _useString, which already exists at this
                // point, so calling it before the icon is created is fine.
                updateTimer();

                _statusIcon = UI3DIcon.Create3DIcon("UITextures/Social/stopwatch");
                _statusIcon.SetPixelDimensions(100, 100);
            }
        }
        else
        {
            _statusIcon = UI3DIcon.Create3DIcon("UITextures/Social/lock");
            _statusIcon.SetPixelDimensions(100, 100);
        }

        _statusIcon.SetRelativeScreenPosition(new Vector2(0.43f, 0.5f), 0.5f);
        _statusIcon.transform.parent = transform;
        _statusIcon.AddListener(this);

        // This runs last, after every child has been created and parented to this transform.
        CalculateContainerSettings();
    }

    /// <summary>
    /// Formats the gap until GetNextUseTime in whole units, truncating the fraction. For example,
    /// 5.7 hours shows "5 hours"; 30 hours gives TotalDays 1.25 and so "1 day"; 60 hours gives 2.5
    /// and "2 days". The text is computed once per call, and nothing in this class repeats it as
    /// time passes.
    /// </summary>
    private void updateTimer()
    {
        // This measures the time remaining from now until the next-use time.
        TimeSpan t = _user.GetNextUseTime() - DateTime.Now;
        if ((t).TotalHours < 24)
        {
            // TotalHours is truncated to whole hours for the text.
            // Negative spans also fall into this branch.
            _useString.SetText((int)((t).TotalHours) + " hours");
        }
        else if ((int)((t).TotalDays) == 1)
        {
            _useString.SetText((int)((t).TotalDays) + " day");
        }
        else
        {
            _useString.SetText((int)((t).TotalDays) + " days");
        }
    }

    /// <summary>
    /// Updates the existing status icon in place, following the same branches as InitializeElement.
    /// It relies on _statusIcon having been created there and never replaces it.
    /// </summary>
    private void reSetUpStatusIcon()
    {
        if (_user.IsActive())
        {
            if (_user.IsSlottable())
            {
                if (PartyManager.GetInstance().IsFriendSlotted(_user))
                {
                    _statusIcon.SetTexture("UITextures/Social/star");
                    _statusIcon.SetCanBeShown(true);
                    _statusIcon.Show();
                }
                else
                {
                    _statusIcon.Hide();
                    _statusIcon.SetCanBeShown(false);
                }
            }
            else
            {
                // For a user on cooldown, the text is refreshed and the texture switched to the
                // stopwatch. The visibility flags are left as they were.
                updateTimer();
                _statusIcon.SetTexture("UITextures/Social/stopwatch");
            }
        }
        else
        {
            _statusIcon.SetTexture("UITextures/Social/lock");
        }
    }

    public void Init()
    {

    }

    // Called by Watchers
    public bool HandleUIEvent(UIEvent e)
    {
        // ButtonClicked and MouseUp both return true, reporting the event as handled even when
        // nothing changes. Any other event type falls through to false.
        switch (e.GetEventType())
        {
            case UIEventType.ButtonClicked:
                if (e.GetSource() == _userName)
                {
                    // Reads back the SocialUser attached with SetDataToPassAlong; the cast relies
                    // on the name button being the source.
                    SocialUser user = (SocialUser)e.GetObject();
                    FullUserDisplay fullUserDisplay = FullUserDisplay.CreateInstance();
                    fullUserDisplay.SetupUser(user);
                    fullUserDisplay.transform.parent = transform;
                    fullUserDisplay.Show();
                }
                return true;
            case UIEventType.MouseUp:
                {
                    // Mouse-ups from the name button are skipped here because that button's click
                    // is handled in the case above.
                    if (e.GetSource() != _userName)
                    {
                        //dont allow deletion of friends while in the maze
                        if (GameStateManager.GetInstance().GetPreviousState() != GameStateManager.GameState.mazeMode)
                        {
                            // Inactive users and users on cooldown cannot be toggled, yet the
                            // event is still consumed.
                            if (_user.IsActive() && _user.IsSlottable())
                            {
                                if (PartyManager.GetInstance().IsFriendSlotted(_user))
                                {
                                    PartyManager.GetInstance().UnSlotFriend(_user);
                                }
                                else
                                {
                                    PartyManager.GetInstance().SlotFriend(_user);
                                }

                                // The slot is toggled first so that reSetUpStatusIcon reads the
                                // new slotted state.
                                reSetUpStatusIcon();

                                // Assumes the row's grandparent transform carries a FriendList,
                                // and re-shows it after the party changed.
                                transform.parent.parent.GetComponent<FriendList>().Show();
                            }
                        }
                    }
                    return true;
                }
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// This is the only place _user is set. It must be assigned before Initialize because
    /// InitializeElement reads it at once. The row is returned already shown.
    /// </summary>
    public static FriendDisplay CreateInstance(SocialUser user)
    {
        GameObject UIitem = new GameObject(user.name + "display");
        FriendDisplay u = UIitem.AddComponent<FriendDisplay>();
        u._user = user;
        u.Initialize();
        u.Show();
        return u;
    }
}
