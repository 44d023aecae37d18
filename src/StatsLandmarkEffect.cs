/*
 * Builds a stats panel that floats over a landmark and is shown only while the landmark is
 * unlocked. Start fills a container with icons and text placed at world offsets from the landmark,
 * adds a friend pin button when the current user has friends there, then parents the container to
 * the landmark and hides it. UnlockLandmark and LockLandmark toggle that container, so they rely
 * on Start having run; clicking the pin opens a FriendPopup listing those friends.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Region Map/Effects/Stats for Landmark")]
[RequireComponent(typeof (Landmark))]
public class StatsLandmarkEffect : LandmarkEffect, IUIHandler
{
    private List<SocialUser> _friendsForHere;
    private UIContainer _uiContainer;

	void Start()
	{
        _uiContainer = UIContainer.CreateContainer();
        Landmark l = this.gameObject.GetComponent<Landmark>();

        // The two panels sit at z +1.75 and -1.75, each with a small icon offset by -0.75 in x and
        // +0.75 in y; 128 and 64 are pixel sizes.
        CreateIcon("UITextures/LandmarkPanel/MapMazeStatusPanel", new Vector3(0.0f, 0.5f, 1.75f), 128.0f);
        CreateIcon("UITextures/LandmarkPanel/CompletionIcon", new Vector3(-0.75f, 0.75f, 1.75f), 64.0f);
        CreateIcon("UITextures/LandmarkPanel/MapMazeStatusPanel", new Vector3(0.0f, 0.5f, -1.75f), 128.0f);
        CreateIcon("UITextures/LandmarkPanel/LandmarkStar", new Vector3(-0.75f, 0.75f, -1.75f), 64.0f);
        // The 0% format multiplies by 100 and rounds, so progress 0.456 shows as 46%.
        CreateText(""+string.Format("{0:0%}", l.GetLandmarkProgress()), new Vector3(0.75f, 0.75f, 1.75f), 30.0f);
        // Shows completed over total boastings, e.g. 3/5.
        CreateText(""+l.GetLandmarkBoastingsCompleted()+"/"+l.GetTotalLandmarkBoastings(), new Vector3(0.5f, 0.75f, -1.75f), 30.0f);

        // Friends are looked up by the current region's name and this landmark's name; the list is
        // kept for the popup.
        _friendsForHere = GameManager.GetCurrentUser().GetFriendsIn(MapSystem.GetInstance().GetRegion()._regionName, l._landmarkName, null);
	    if(_friendsForHere.Count > 0)
	    {
            ButtonUIElement friendPin = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/FriendPinUp", "UITextures/LandmarkPanel/FriendPinDown", null);
            friendPin.SetPixelDimensions(150.0f, 150.0f);
            // Hit area of 100 by 150 pixels, narrower than the 150 by 150 image.
            friendPin.SetCustomCollisionBoundary(new Vector2(100.0f, 150.0f), true);
            // The landmark's world position becomes relative UI screen coordinates, then shifts by
            // -0.085 in x and +0.075 in y so the pin sits beside it.
            Vector2 pos = UICamera.GetInstance().ConvertFromGameToUIRelativeScreen(Camera.main, this.transform.position, 1.0f);
            pos.x -= 0.085f;
            pos.y += 0.075f;
            friendPin.SetRelativeScreenPosition(pos, 23.0f);
            friendPin.gameObject.transform.parent = _uiContainer.transform;
            friendPin.AddListener(this);
	    }


        _uiContainer.transform.parent = this.transform;
	    _uiContainer.Hide();
        // Container settings are computed after every child has been attached.
        _uiContainer.CalculateContainerSettings();
	}

	protected override void UnlockLandmark(bool newlyUnlocked)
	{
        _uiContainer.SetCanBeShown(true);
        _uiContainer.Show();
    }

	protected override void LockLandmark()
    {
        _uiContainer.Hide();
        _uiContainer.SetCanBeShown(false);
    }

    private UI3DIcon CreateIcon(string texture, Vector3 offset, float size)
    {
        GameObject o = (GameObject)Instantiate(AssetLoader.Load("UI/UI3DIconObject", typeof(GameObject)), 
                                                    Vector3.zero, Quaternion.identity);
        UI3DIcon temp = o.GetComponent<UI3DIcon>();
        temp.SetTexture(texture);
        temp.SetPixelDimensions(size, size);
        temp.gameObject.transform.position = this.transform.position + offset;
        temp.transform.parent = _uiContainer.transform;
        temp.SetCanBeHit(false);
        return temp;
    }
        
    private UITextElement CreateText(string text, Vector3 offset, float size)
    {
        GameObject o = (GameObject)Instantiate(AssetLoader.Load("UI/UITextObject", typeof(GameObject)), 
                                                    Vector3.zero, Quaternion.identity);
        UITextElement temp = o.GetComponent<UITextElement>();
        Font f = (Font)AssetLoader.Load("Fonts/GRF_small", typeof(Font));
        temp.ChangeFont(f);
        
        // Character size is scaled by the font height: size 30 gives 30 × 0.2125 = 6.375 divided
        // by the font height.
        temp.GetTextMesh().characterSize = size * 0.2125f/temp.GetFontHeight();
        
        temp.gameObject.transform.position = this.transform.position + offset;
        temp.SetText(text);
        temp.SetCanBeHit(false);
        temp.transform.parent = _uiContainer.transform;
        temp.transform.localScale = Vector3.one;
        // The 90 degree turn about x lays the text flat.
        temp.transform.eulerAngles = new Vector3(90, 0, 0);
        temp.SetColor(Color.black);
        return temp;
    }
   	public void Init()
	{
	}

	/// <summary>
	/// Any ButtonClicked event opens the popup; the friend pin is the only element this class
	/// listens to.
	/// </summary>
	public bool HandleUIEvent(UIEvent e)
	{
        switch(e.GetEventType())
        {
        case UIEventType.ButtonClicked: 
                FriendPopup popup = FriendPopup.CreateInstance();
                popup.AddFriends(_friendsForHere);
            return true;
        }
		return false;
	}
}
