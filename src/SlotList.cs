/*
 * Builds a "Party" panel from a prefab with a background, a black title and a vertical scroller,
 * then adds one UserDisplay row for each friend passed to AddFriend. CreateInstance initializes
 * and shows the panel before returning it, so the scroller already exists when AddFriend is first
 * called.
 */
using UnityEngine;

[AddComponentMenu( "UI/SlotList" )]
public class SlotList : UIContainer
{
    /// <summary>
    /// Scroller that holds the friend rows; it is created in InitializeElement and is null before
    /// that.
    /// </summary>
    VerticalScroll _friendsSlotted;

    public SlotList()
        {

        }


    public static SlotList CreateInstance()
    {
        GameObject obj = (GameObject)Instantiate(AssetLoader.Load("UI/SlotList", typeof(GameObject)));
        SlotList ret = obj.GetComponent<SlotList>();
        ret.Initialize();
        ret.Show();
        return ret;
    }

    protected override void InitializeElement()
    {
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/PausePanel/PausePanelBackground");
        background.SetPixelDimensions(512, 512);
        background.SetRelativeScreenPosition(new Vector2(0.5f, 0.6f), 1.0f);

        background.gameObject.transform.parent = transform;

        UITextElement titleText = UITextElement.CreateText("Party", "GRF", 36, -1);
        titleText.SetRelativeScreenPosition( new Vector2( 0.375f, 0.75f ), 0.5f );
        titleText.SetColor( Color.black );
        titleText.gameObject.transform.parent = transform;

        _friendsSlotted = VerticalScroll.CreateScroller(0.2f, 0, true);
        _friendsSlotted.CalculateContainerSettings();
		_friendsSlotted.gameObject.transform.parent = transform;
        _friendsSlotted.SetRelativeScreenPosition(new Vector2(0.5f, 0.7f), 0.5f);
    }

    /// <summary>
    /// Each call creates a new row, so adding the same friend twice gives two rows.
    /// </summary>
    public void AddFriend(SocialUser friend)
    {
        UserDisplay display = UserDisplay.CreateInstance();
        display.SetupUser(friend);
        _friendsSlotted.AddElement(display);
    }

}
