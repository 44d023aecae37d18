/*
 * Builds one level tile for the landmark panel: a large pressable button with the level's name and
 * picture, then either lock details or earned stars, a platinum star, a completion checkmark and a
 * friends pin. CreateLevelButton instantiates the prefab and initializes it, and InitializeElement
 * creates the button, title and icon. InitializeWithLevel must come after that, because it sets
 * the texture and text on those fields. Whoever creates the tile listens to its main button; this
 * class listens only to the friends pin, whose click opens a popup listing the friends found for
 * this level.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[AddComponentMenu("UI/Landmark Level Button")]
public class LandmarkLevelButton : UIContainer, IUIHandler
{
    /// <summary>
    /// Only the star row's centering uses this count; the number of stars drawn comes from the
    /// level's boastings.
    /// </summary>
    public static int MAX_STARS_PER_LEVEL = 3;

    private ButtonUIElement _button;
	private UITextElement _title;
	private UI3DIcon _levelIcon;
    private Boolean _canEnter;
    /// <summary>
    /// Filled by InitializeWithLevel for enterable levels and handed to the friend popup on click.
    /// </summary>
    private List<SocialUser> _friendsHere;

    public void Init()
    {
    }

    protected override void InitializeElement()
    {
        // The container itself is not hit-testable, and neither are the title and icon below, so
        // presses reach only the button.
        SetCanBeHit(false);

        _button = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/LandmarkPanelButton", "UITextures/LandmarkPanel/LandmarkPanelButton_down", null);
        _title = UITextElement.CreateText(string.Empty, "GRF", 32, -1);
        _levelIcon = UI3DIcon.Create3DIcon("Regions/maze");

        _button.SetPixelDimensions(400, 400);
        _levelIcon.SetPixelDimensions(256, 256);

        _title.SetCanBeHit(false);
        _levelIcon.SetCanBeHit(false);

        _button.SetRelativeScreenPosition(new Vector2(0.5f, 0.45f), 0.3f);
        _title.SetRelativeScreenPosition(new Vector2(0.5f, 0.55f), 0.2f);
        _title.SetColor(Color.black);
        _levelIcon.SetRelativeScreenPosition(new Vector2(0.5f, 0.46f), 0.2f);

		// All three children are attached before CalculateContainerSettings runs, so it sees them.
		_button.gameObject.transform.parent = this.transform;
	    _title.gameObject.transform.parent = this.transform;

	    _levelIcon.gameObject.transform.parent = this.transform;
        CalculateContainerSettings();
    }

    public void InitializeWithLevel(Region region, Landmark landmark, MazeLevel level)
    {
        // Icon textures are numbered from 1: a level with _orderNumber 0 loads "Regions/maze1",
        // and order 2 loads "Regions/maze3".
        _levelIcon.SetTexture((Texture)AssetLoader.Load("Regions/maze" + (level._orderNumber + 1), typeof (Texture)));
		_title.SetText(level._mazeName);

        // Locked tiles show only the lock art and condition text; stars, platinum star, checkmark
        // and friend pin are built only for enterable levels.
        _canEnter = level.CanEnterMaze(landmark);
        if (!_canEnter)
        {
            var lockIcon = UI3DIcon.Create3DIconAtRealSize("UITextures/LandmarkPanel/MazeLock");
            lockIcon.SetRelativeScreenPosition(new Vector2(0.5f, 0.45f), 0.1f);
            lockIcon.gameObject.transform.parent = this.transform;
            lockIcon.SetCanBeHit(false);

            // With a null condition only the default lock icon is shown. Level and PlatinumStars
            // locks swap the lock texture; any other method keeps the default lock art but still
            // shows the description.
            var cond = level.GetCondition();

            if (cond != null)
            {
                if (cond._method == LockMethod.Level)
                {
                    lockIcon.SetTexture("UITextures/LandmarkPanel/MazeLevelLock");
                }
                else if (cond._method == LockMethod.PlatinumStars )
                {
                    lockIcon.SetTexture("UITextures/LandmarkPanel/MazePlatinumLock");
                }

                var text = UITextElement.CreateText(cond._description,"GRF",34,-1);
                text.SetColor(Color.black);
                text.SetRelativeScreenPosition(new Vector2(0.5f, 0.35f), 0.1f);
                text.gameObject.transform.parent = this.transform;
                text.SetCanBeHit(false);
            }
        }
        else
        {
            const float starOffset = 0.05f;
            // Shifts the row left by half its span so it centers on 0.5: with 3 stars and 0.05
            // spacing the offset is -0.05, which places stars at x 0.45, 0.50 and 0.55.
            float offset = (MAX_STARS_PER_LEVEL-1) * starOffset * -0.5f;

            int count = level.GetBoastings().Count;
            for ( var i = 0 ; i < count ; i++ )
            {
                UI3DIcon star;
                // Each boasting gets a filled star when completed and an unearned star otherwise.
                if (level._boastings[i]._hasBeenCompleted)
                {
                    star = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkStar");
                }
                else
                {
                    star = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkStar_unearned");
                }

                star.SetPixelDimensions(80, 80);
                star.SetRelativeScreenPosition(new Vector2(0.5f + (starOffset * i) + offset, 0.34f), 0.1f);
                star.SetCanBeHit(false);
                star.gameObject.transform.parent = this.transform;
            }

            if (level.WasPlatinumReceived())
            {
                UI3DIcon platStar = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Platinum Star");
                platStar.SetPixelDimensions(256, 256);
                platStar.SetRelativeScreenPosition(new Vector2(0.5f, 0.45f), 0.05f);
                platStar.SetCanBeHit(false);
                platStar.gameObject.transform.parent = this.transform;
            }

            // Progress of 1 or more counts as complete and draws the checkmark.
            float progress = level.GetProgress();
            if (progress >= 1)
            {
                UI3DIcon checkmark = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/Checkmark");
                checkmark.SetPixelDimensions(170, 170);
                checkmark.SetRelativeScreenPosition(new Vector2(0.5f, 0.47f), 0.02f);
                checkmark.SetCanBeHit(false);
                checkmark.gameObject.transform.parent = this.transform;
            }

            // Friends are looked up by region, landmark and maze name; the list is kept for the
            // click handler.
            _friendsHere = GameManager.GetCurrentUser().GetFriendsIn(region._regionName, landmark._landmarkName, level._mazeName);
            if (_friendsHere.Count > 0)
            {
                ButtonUIElement friendButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/FriendPinUp",
                                                                                 "UITextures/LandmarkPanel/FriendPinDown", null);

                friendButton.SetPixelDimensions(150, 150);
								friendButton.SetRelativeScreenPosition(new Vector2(0.4f, 0.53f), 0.02f);
                friendButton.gameObject.transform.parent = this.transform;
                friendButton.AddListener(this);
            }
        }
    }

    /// <summary>
    /// Exposes the main button so the panel can listen to it and key it to a level.
    /// </summary>
    public ButtonUIElement GetButton()
    {
        return _button;
    }

    public bool HandleUIEvent(UIEvent e)
    {
        var type = e.GetEventType();

        // Within this class the pin is the only button this tile listens to, so any click reaching
        // here is treated as a pin click; true marks the event handled.
        if (type == UIEventType.ButtonClicked)
        {
            var panel = FriendPopup.CreateInstance();
            panel.AddFriends(this._friendsHere);
            return true;
        }
		
        return false;
    }

    public static LandmarkLevelButton CreateLevelButton()
    {
        // Created from the prefab and initialized at once; InitializeWithLevel is still needed
        // before the tile shows level data.
        var gameobject = (GameObject)Instantiate(AssetLoader.Load("UI/LandmarkLevelButton", typeof(GameObject)));
        var levelButton = gameobject.GetComponent<LandmarkLevelButton>();
        levelButton.Initialize();

        return levelButton;
    }
}
