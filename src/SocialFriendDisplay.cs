/*
 * Spawns the social display prefab, then initializes and shows it; initialization creates a
 * FriendList, centres it on the screen and parents it under this container.
 */
using UnityEngine;

[AddComponentMenu( "UI/Social Display" )]
public class SocialFriendDisplay : UIContainer
{
    FriendList _friends;
    public SocialFriendDisplay()
    {

    }


    public static SocialFriendDisplay CreateInstance()
    {
        GameObject obj = (GameObject)Instantiate(AssetLoader.Load("UI/SocialDisplay", typeof(GameObject)));
        SocialFriendDisplay ret = obj.GetComponent<SocialFriendDisplay>();
        ret.Initialize();
        ret.Show();
        return ret;
    }

    protected override void InitializeElement()
    {
        _friends = FriendList.CreateInstance();
        _friends.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 7.0f );
        _friends.transform.parent = transform;
    }
}
