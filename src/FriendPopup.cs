/*
 * Popup listing friends two per row. Each pair of UserDisplay elements goes into a horizontal
 * scroller, and those rows stack in a vertical scroller that shows two at a time. Any button click
 * it receives closes it, and the return button is the only element it registers on.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/FriendPopup")]
public class FriendPopup : UIContainer, IUIHandler
{
	private VerticalScroll _scroller;

	ButtonUIElement _returnButton;

	public FriendPopup()
	{
	
	}

	static public FriendPopup CreateInstance()
	{
		GameObject friendPopup = new GameObject("FriendPopup");
		FriendPopup fPopup = friendPopup.AddComponent<FriendPopup>();
		fPopup.Initialize();
		fPopup.Show();
		
		return fPopup;
	}
	
	public void Init()
	{
		
	}
	
	protected override void InitializeElement()
	{
		_shouldPopup = true;
		_returnButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down", null);
		_returnButton.AddListener(this);
		_returnButton.SetPixelDimensions(128,128);
		_returnButton.SetRelativeScreenPosition(new Vector2(0.85f, 0.85f), 0.5f);
		_returnButton.gameObject.transform.parent = this.transform;

		UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/WorldMap/MapFriendPopupPanel");
		background.SetToFullScreen(1.0f);
		background.gameObject.transform.parent = this.transform;

		_scroller = VerticalScroll.CreateScroller(0.03f, 0.25f, true);
		_scroller.SetItemsToShow(2, new Vector2(0.1f, 0.05f));
		_scroller.gameObject.transform.parent = this.transform;
	}

	/// <summary>
	/// Fills rows of two: alt flips after each user, and a row is added once it holds its second
	/// user. Three friends give a row of two, then a trailing row of one added by the check after
	/// the loop. After an even count, the fresh empty row is not added.
	/// </summary>
	public void AddFriends(List<SocialUser> friendList)
	{
		if (friendList.Count > 0)
		{
			HorizontalScroll hori = HorizontalScroll.CreateScroller(0.35f, 0.0f);

			bool alt = false;
			foreach (SocialUser user in friendList)
			{
				UserDisplay userDisplay = UserDisplay.CreateInstance();
				userDisplay.SetupUser(user);
				hori.AddElement(userDisplay);

				if (alt)
				{
					alt = false;
					// A row's settings are calculated only once both of its elements are in place.
					hori.CalculateContainerSettings();
					_scroller.AddElement(hori);
					hori = HorizontalScroll.CreateScroller(0.35f, 0.0f);
				}
				else
				{
					alt = true;
				}
			}

			if (alt)
			{
				hori.CalculateContainerSettings();
				_scroller.AddElement(hori);
			}

			_scroller.SetRelativeScreenPosition(new Vector2(0.37f, 0.6f), 0.25f);
			_scroller.Show ();
		}

		Debug.Log("Done adding all friends!");
	}
	
	// Called by Watchers
	public bool HandleUIEvent(UIEvent e)
	{
		UIEventType eventID = e.GetEventType();
		if (eventID == UIEventType.ButtonClicked)
		{
			DestroyElement();
			return true;
		}

		return false;
	}
}
