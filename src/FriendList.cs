/*
 * Full-screen panel for choosing party members: a title, four frames with the currently slotted
 * friends' pictures, and two scroll columns of FriendDisplay rows built from the current user's
 * friends. Friends are dealt alternately into the left and right columns, three visible per
 * column. The up and down arrows scroll both columns together. DoShow rebuilds the pictures and
 * both columns on every show, which is how slot changes made in a row become visible.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/FriendList")]
public class FriendList : UIContainer, IUIHandler
{
    /// <summary>
    /// Both of these buttons hand off to the external dashboard in HandleUIEvent.
    /// </summary>
    private ButtonUIElement _openFeintButton, _addFriendsButton;
    private VerticalScroll _scrollerLeft, _scrollerRight;

    /// <summary>
    /// Fixed at four pictures. setUpPartyPics fills them in slot order, while the frame loop below
    /// counts PartyManager.MAX_SLOTTABLE.
    /// </summary>
    private UI3DIcon _partyMember1, _partyMember2, _partyMember3, _partyMember4;
    private ButtonUIElement _upButton, _downButton;

    public FriendList()
    {

    }

    /// <summary>
    /// Loads a prefab that must already carry a FriendList component, then initializes and shows
    /// that instance before returning it.
    /// </summary>
    static public FriendList CreateInstance()
    {
        GameObject FriendPanel = (GameObject)Instantiate(AssetLoader.Load("UI/FriendList", typeof(GameObject)));
        FriendList friendListPanel = FriendPanel.GetComponent<FriendList>();
        friendListPanel.Initialize();
        friendListPanel.Show();
        return friendListPanel;
    }

    public void Init()
    {

    }

    protected override void InitializeElement()
    {
        //creating background
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/Social/Social Panel bg");
        background.SetToFullScreen(1.0f);
        background.gameObject.transform.parent = this.transform;

        //Create UI Buttons:
        _openFeintButton = ButtonUIElement.CreateButton("UITextures/PausePanel/OpenfeintButton_Up", "UITextures/PausePanel/OpenfeintButton_Down");
        _openFeintButton.SetRelativeScreenPosition(new Vector2(0.95f, 0.075f), 0.5f);
        _openFeintButton.SetPixelDimensions(128, 128);
        _openFeintButton.AddListener(this);
        _openFeintButton.gameObject.transform.parent = transform;
        _addFriendsButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        _addFriendsButton.SetRelativeScreenPosition(new Vector2(0.85f, 0.7f), 0.5f);
        _addFriendsButton.SetPixelDimensions(254, 254);
        _addFriendsButton.SetLabel("Add Friends", "GRF", 32.0f, Color.black);
        _addFriendsButton.AddListener(this);
        _addFriendsButton.gameObject.transform.parent = this.transform;

        //the up and down buttons to scroll the list:
        _upButton = ButtonUIElement.CreateButton("UITextures/Customization_UI/UI/Customization_UI_arrow_up", "UITextures/Customization_UI/UI/Customization_UI_arrow_upPush");
        _upButton.SetPixelDimensions(128, 128);
        _upButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.57f), 0.03f);
        _upButton.AddListener(this);
        _upButton.transform.parent = transform;
        _downButton = ButtonUIElement.CreateButton("UITextures/Customization_UI/UI/Customization_UI_arrow_down", "UITextures/Customization_UI/UI/Customization_UI_arrow_downPush");
        _downButton.SetPixelDimensions(128, 128);
        _downButton.SetRelativeScreenPosition(new Vector2(0.5f, 0.23f), 0.03f);
        _downButton.AddListener(this);
        _downButton.transform.parent = transform;

        //one below creating the texts:
        UITextElement title = UITextElement.CreateText("Select Your Party Members", "GRF", 62, -1);
        title.SetColor(Color.black);
        title.SetRelativeScreenPosition(new Vector2(0.5f, 0.8f), 0.03f);
        title.transform.parent = transform;

        // In maze mode the title turns into a warning. FriendDisplay separately refuses slot
        // changes under the same previous-state check, so the two conditions must agree.
        if (GameStateManager.GetInstance().GetPreviousState() == GameStateManager.GameState.mazeMode)
        {
            title.SetText("Can't Change Party In The Maze");
            title.SetColor(new Color(0.8f, 0.3f, 0.3f, 1.0f));
        }

        //creates the party frames
        for (int i = 0; i < PartyManager.MAX_SLOTTABLE; i++)
        {
            //Creates the blank image spots
            UI3DIcon frame = UI3DIcon.Create3DIcon("UITextures/Social/image_frame");
            frame.SetPixelDimensions(100, 100);
            frame.SetCanBeHit(false);
            // Frames are spaced 0.125 apart starting at 0.3, giving x = 0.3, 0.425, 0.55, 0.675;
            // the _partyMember pictures below must match these.
            frame.SetRelativeScreenPosition(new Vector2(0.3f + (i * 0.125f), 0.68f), 0.03f);
            frame.transform.parent = transform;
        }

        // Each picture starts with a blank texture. setUpPartyPics hides all four and then sets
        // textures on the ones that have a slotted friend.
        _partyMember1 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember2 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember3 = UI3DIcon.Create3DIcon("BlankUserPic");
        _partyMember4 = UI3DIcon.Create3DIcon("BlankUserPic");

        _partyMember1.SetPixelDimensions(58, 58);
        _partyMember2.SetPixelDimensions(58, 58);
        _partyMember3.SetPixelDimensions(58, 58);
        _partyMember4.SetPixelDimensions(58, 58);

        _partyMember1.SetRelativeScreenPosition(new Vector2(0.3f, 0.68f), 0.02f);
        _partyMember2.SetRelativeScreenPosition(new Vector2(0.425f, 0.68f), 0.02f);
        _partyMember3.SetRelativeScreenPosition(new Vector2(0.55f, 0.68f), 0.02f);
        _partyMember4.SetRelativeScreenPosition(new Vector2(0.675f, 0.68f), 0.02f);

        _partyMember1.transform.parent = this.transform;
        _partyMember2.transform.parent = this.transform;
        _partyMember3.transform.parent = this.transform;
        _partyMember4.transform.parent = this.transform;

        GrowIconEffect gup = _upButton.gameObject.AddComponent<GrowIconEffect>();
        GrowIconEffect gdown = _downButton.gameObject.AddComponent<GrowIconEffect>();

        gup._growRate = 0.4f;
        gup._maxSize = 0.2f;
        gdown._growRate = 0.4f;
        gdown._maxSize = 0.2f;

        // DoShow destroys these scrollers and builds new ones with the same arguments (-0.017,
        // 0.25, three items). The two places must stay in step to keep the layout unchanged.
        _scrollerLeft = VerticalScroll.CreateScroller(-.017f, 0.25f);
        _scrollerLeft.SetItemsToShow(3);
        _scrollerRight = VerticalScroll.CreateScroller(-.017f, 0.25f);
        _scrollerRight.SetItemsToShow(3);

        //get all the users friends and add them to the display
        if (GameManager.GetCurrentUser().HasFriends())
        {
            Debug.Log("Player has friends!");

            // Reached only when the user has friends, although AddFriends also checks the count
            // itself.
            AddFriends(GameManager.GetCurrentUser().GetFriends());
        }
        else
        {
            Debug.Log("Player has NO friends!");
        }

        // The columns are parented after the rows are added, the same order DoShow uses.
        _scrollerLeft.gameObject.transform.parent = this.transform;
        _scrollerRight.gameObject.transform.parent = this.transform;
    }

    /// <summary>
    /// Runs on each show. The up arrow is hidden, the down arrow is hidden unless more than six
    /// friends exist, and the party pictures are refreshed. Both columns are then rebuilt, so each
    /// new FriendDisplay reads the current slot state in its own InitializeElement.
    /// </summary>
    protected override void DoShow()
    {
        _upButton.Hide();
        // Six is two columns of three visible rows, so with six or fewer friends nothing can
        // scroll. With seven, the left column gets four rows and one of them starts out of view.
        if (GameManager.GetCurrentUser().GetFriends().Count <= 6)
        {
            _downButton.Hide();
        }

        setUpPartyPics();

        // The old scrollers are discarded and new ones built, so every row is created afresh from
        // current data.
        _scrollerLeft.DestroyElement();
        _scrollerRight.DestroyElement();

        _scrollerLeft = VerticalScroll.CreateScroller(-.017f, 0.25f);
        _scrollerLeft.SetItemsToShow(3);
        _scrollerRight = VerticalScroll.CreateScroller(-.017f, 0.25f);
        _scrollerRight.SetItemsToShow(3);

        if (GameManager.GetCurrentUser().HasFriends())
        {
            Debug.Log("Player has friends!");

            AddFriends(GameManager.GetCurrentUser().GetFriends());
        }
        else
        {
            Debug.Log("Player has NO friends!");
        }


        _scrollerLeft.gameObject.transform.parent = this.transform;
        _scrollerRight.gameObject.transform.parent = this.transform;
    }

    /// <summary>
    /// Hides all four pictures, then shows one per slotted friend in list order. With two slotted
    /// friends only pictures 1 and 2 reappear, and any friend past the fourth is not drawn.
    /// </summary>
    private void setUpPartyPics()
    {
        _partyMember1.Hide();
        _partyMember2.Hide();
        _partyMember3.Hide();
        _partyMember4.Hide();
        List<SocialUser> list = PartyManager.GetInstance().GetSlottedFriends();
        if (list.Count > 0)
        {
            _partyMember1.SetTexture(list[0].GetProfilePic());
            _partyMember1.Show();
        }
        if (list.Count > 1)
        {
            _partyMember2.SetTexture(list[1].GetProfilePic());
            _partyMember2.Show();
        }
        if (list.Count > 2)
        {
            _partyMember3.SetTexture(list[2].GetProfilePic());
            _partyMember3.Show();
        }
        if (list.Count > 3)
        {
            _partyMember4.SetTexture(list[3].GetProfilePic());
            _partyMember4.Show();
        }
    }

    /// <summary>
    /// alt starts true, so the first, third and fifth friends go left and the others go right. The
    /// columns are positioned only when at least one friend was added.
    /// </summary>
    public void AddFriends(List<SocialUser> friendList)
    {
        if (friendList.Count > 0)
        {
            bool alt = true;
            foreach (SocialUser user in friendList)
            {
                Debug.Log("Adding friend!");
                AddFriend(user, alt);
                alt = !alt;
            }

            _scrollerLeft.SetRelativeScreenPosition(new Vector2(0.2f, 0.5f), 0.25f);
            _scrollerRight.SetRelativeScreenPosition(new Vector2(0.65f, 0.5f), 0.25f);
        }

        Debug.Log("Done adding all friends!");
    }

    /// <summary>
    /// left picks the column. Each call creates a new FriendDisplay for the user, already shown by
    /// its CreateInstance.
    /// </summary>
    public void AddFriend(SocialUser userFriend, bool left)
    {
        FriendDisplay friendDis = FriendDisplay.CreateInstance(userFriend);

        if (left)
        {
            _scrollerLeft.AddElement(friendDis);
        }
        else
        {
            _scrollerRight.AddElement(friendDis);
        }
    }

    // Called by Watchers
    public bool HandleUIEvent(UIEvent e)
    {
        // Always returns false, so clicks here are never reported as handled.
        UIEventType eventID = e.GetEventType();
        if (eventID == UIEventType.ButtonClicked)
        {
            if (e.GetSource() == _openFeintButton)
            {
                OpenFeint.LaunchDashboard();
            }
            else if (e.GetSource() == _addFriendsButton)
            {
				OpenFeint.LaunchDashboard(OpenFeint.eDashboardPage.FindFriends);
				OpenFeint.LaunchDashboard();
			}
			else if (e.GetSource() == _upButton)
			{
				// The non-short-circuit & makes both columns scroll on every click; with &&, the
				// right column would be skipped whenever the left one moved. The up arrow hides
				// once neither column could move further up.
				if (!_scrollerLeft.scrollUp() & !_scrollerRight.scrollUp())
				{
					_upButton.Hide();
				}
				// After scrolling up there is room to scroll down again whenever more than six
				// friends exist, so the down arrow comes back.
				if (GameManager.GetCurrentUser().GetFriends().Count > 6)
				{
					_downButton.Show();
				}
			}
			else if (e.GetSource() == _downButton)
			{
				// Same pattern in the other direction: both columns always scroll, and the down
				// arrow hides once neither one moved.
				if (!_scrollerLeft.scrollDown() & !_scrollerRight.scrollDown())
				{
					_downButton.Hide();
				}
				if (GameManager.GetCurrentUser().GetFriends().Count > 6)
				{
					_upButton.Show();
				}
			}
		}
		
		return false;
	}
}
