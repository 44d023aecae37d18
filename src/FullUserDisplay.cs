/*
 * Popup profile card for one social user, showing name, picture, level, gold, last play date, last
 * maze, and a 3D avatar dressed from the user's stat data. CreateInstance loads the prefab and
 * initializes it, but neither supplies a user nor shows it. SetupUser must therefore be called
 * afterwards, as FriendDisplay does before calling Show. The return button destroys the card.
 */
using UnityEngine;

[AddComponentMenu("UI/Full User Display")]
public class FullUserDisplay : UIContainer, IUIHandler
{
	private SocialUser _user;
    private PlayerData _playerAvatar;

	private ButtonUIElement _returnButton;

	public FullUserDisplay()
	{
	
	}

	/// <summary>
	/// Returns an initialized but hidden card; all content comes from SetupUser.
	/// </summary>
	static public FullUserDisplay CreateInstance()
	{
		GameObject fullUserObject = (GameObject)Instantiate(AssetLoader.Load("UI/FullUserDisplay", typeof(GameObject)));
		FullUserDisplay userDisplay = fullUserObject.GetComponent<FullUserDisplay>();
		userDisplay.Initialize();
		return userDisplay;
	}
	
	/// <summary>
	/// Sets only depth and the popup flag. Every child is made in SetupUser, because the user is
	/// not known yet here.
	/// </summary>
	protected override void InitializeElement()
	{
		_depth = 8.0f;
		_shouldPopup = true;
	}
	
	public void Init()
	{
	
	}

	/// <summary>
	/// Builds every visible child from the given user. Stat rows sit at y 0.77, 0.6, 0.46, 0.32 and
	/// 0.2, with value text just right of rhs and its icon just left of it.
	/// </summary>
	public virtual void SetupUser(SocialUser user)
	{
		_user = user;

		_returnButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down");
		_returnButton.AddListener(this);
		_returnButton.SetPixelDimensions(128, 128);
		_returnButton.SetRelativeScreenPosition(new Vector2(0.78f, 0.85f), 0.5f);
		
		UI3DIcon back = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_slide");
		back.SetPixelDimensions(1024,1024);
		back.SetRelativeScreenPosition(new Vector2(0.45f, 0.5f), 6.0f);

		//The right hand side
		float rhs = 0.325f;

		//the name:
		UITextElement userName = UITextElement.CreateText("" + _user.GetName(), "GRF", 56, -1);
		userName.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		userName.SetColor(Color.black);
		userName.SetRelativeScreenPosition(new Vector2(rhs + 0.05f, 0.77f), 5.0f);

		//the background pic:
		UI3DIcon pictureFrame = UI3DIcon.Create3DIcon("UITextures/Social/image_frame");
		pictureFrame.SetRelativeScreenPosition(new Vector2(rhs, 0.75f), 5.5f);
		pictureFrame.SetPixelDimensions(128, 128);
		
		//the user's picture:
		UI3DIcon profilePic = UI3DIcon.Create3DIcon(user.GetProfilePic());
		profilePic.SetRelativeScreenPosition(new Vector2(rhs, 0.75f), 5.0f);
		profilePic.SetPixelDimensions(64,64);
	
		//the user's level:
		UITextElement userLevel = UITextElement.CreateText("" + user.GetStatData()._level, "GRF", 42, -1);
		userLevel.SetColor(Color.black);
		userLevel.SetRelativeScreenPosition(new Vector2(rhs + 0.02f, 0.6f), 5.0f);
		userLevel.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		UI3DIcon userLevelIcon = UI3DIcon.Create3DIcon("UITextures/Monetization/LevelIcon");
		userLevelIcon.SetPixelDimensions(64,64);
		userLevelIcon.SetRelativeScreenPosition(new Vector2(rhs-0.02f, 0.6f), 5.0f);
		userLevelIcon.transform.parent = transform;

		//the user's amount of Gold:
		UITextElement userAmtGold = UITextElement.CreateText("" + user.GetStatData()._gold, "GRF", 42, -1);
		userAmtGold.SetColor(Color.black);
		userAmtGold.SetRelativeScreenPosition(new Vector2(rhs + 0.02f, 0.46f), 5.0f);
		userAmtGold.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		UI3DIcon goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootGold");
		goldIcon.SetPixelDimensions( 128, 128);
		goldIcon.SetRelativeScreenPosition(new Vector2(rhs-0.02f, 0.46f), 5.0f);
		goldIcon.transform.parent = transform;

		//the date that they last played:
		string lastTime;
		// A DateTime left at its default value has year 1, which is shown as "Unknown". Otherwise
		// the short date is formatted in the current culture.
		if (user.GetStatData()._lastPlay.Year == 1)
		{
			lastTime = "Unknown";
		}
		else
		{
			lastTime = user.GetStatData()._lastPlay.ToShortDateString();
		}
		UITextElement userDateLast = UITextElement.CreateText(lastTime, "GRF", 42, -1);
		userDateLast.SetColor(Color.black);
		userDateLast.SetRelativeScreenPosition(new Vector2(rhs + 0.02f, 0.32f), 5.0f);
		userDateLast.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		UI3DIcon dateLastIcon = UI3DIcon.Create3DIcon("UITextures/Social/DateIcon");
		dateLastIcon.SetPixelDimensions(64,64);
		dateLastIcon.SetRelativeScreenPosition(new Vector2(rhs-0.02f, 0.32f), 5.0f);
		dateLastIcon.transform.parent = transform;

		//user's last level played:
        UITextElement userLevelLast = UITextElement.CreateText(user.GetStatData()._lastMaze, "GRF", 42, -1);
		userLevelLast.SetColor(Color.black);
		userLevelLast.SetRelativeScreenPosition(new Vector2(rhs + 0.02f, 0.2f), 5.0f);
		userLevelLast.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
		userLevelLast.transform.parent = transform;
		// This icon's texture is loaded directly as a Texture from the asset path instead of being
		// passed as a path string.
		UI3DIcon levelLastIcon = UI3DIcon.Create3DIcon((Texture)AssetLoader.Load("Regions/maze", typeof(Texture)));
		levelLastIcon.SetPixelDimensions(128,128);
		levelLastIcon.SetRelativeScreenPosition(new Vector2(rhs-0.02f, 0.2f), 5.0f);
		levelLastIcon.transform.parent = transform;

		// Some children are parented here at the end and others right after creation; by the end
		// of SetupUser all of them sit under this container.
		pictureFrame.transform.parent = gameObject.transform;
		profilePic.transform.parent = gameObject.transform;
		userName.transform.parent = gameObject.transform;
		back.gameObject.transform.parent = this.transform;
		userAmtGold.gameObject.transform.parent = this.transform;
		userLevel.gameObject.transform.parent = this.transform;
		userDateLast.gameObject.transform.parent = this.transform;
		_returnButton.gameObject.transform.parent = this.transform;

		UI3DIcon openfeint = UI3DIcon.Create3DIcon("UITextures/Social/Platform");
		openfeint.SetPixelDimensions(512,128);
		openfeint.SetRelativeScreenPosition(new Vector2(0.6f, 0.25f), 5.75f);
		openfeint.transform.parent = transform;

        // Instantiates a player prefab as a display avatar. It is placed at the world position
        // converted from the relative point (0.6, 0.3), turned 180 degrees about Y and scaled four
        // times.
        GameObject AvatarData = (GameObject)Instantiate(AssetLoader.Load("Player/PlayerObject", typeof(GameObject)), new Vector3(), Quaternion.identity);
        _playerAvatar = AvatarData.GetComponent<PlayerData>();

        _playerAvatar._characterName = _user.GetName();

        AvatarData.transform.parent = this.transform;
        AvatarData.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.6f, 0.3f), 3.5f);
        AvatarData.transform.eulerAngles = new Vector3(0f, 180.0f, 0f);
        AvatarData.transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);

        // Initial items are unlocked on the avatar before the user's stat data equips it.
        ItemStoreDataBase.getInstance().unlockInitialItems(_playerAvatar);
        _user.GetStatData().EquipPlayer(_playerAvatar);
        
        // Requires a child named "model" whose Animation has a clip called "store". If that child
        // is missing, FindChild yields null and this line throws.
        _playerAvatar.transform.FindChild("model").GetComponent<Animation>().Play("store");
	}
	
	// Called by Watchers
	public bool HandleUIEvent(UIEvent e)
	{
		// Every click is reported as handled, but only the return button destroys the card.
		UIEventType eventID = e.GetEventType();
		if (eventID == UIEventType.ButtonClicked)
		{
			if (e.GetSource() == _returnButton)
			{
				DestroyElement();
			}

			return true;
		}

		return false;
	}
}
