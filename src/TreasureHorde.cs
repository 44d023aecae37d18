/*
 * Full-screen stats screen with two sliding panes: player statistics entering from the left and
 * artifact sets entering from the right, with one pane in view at a time. While it is open, the
 * current player model is moved, turned, scaled and set to a "store" animation as a showcase. The
 * original position and rotation are saved so DoDestroy can restore them. Swipe gestures and the
 * two arrow buttons switch panes through the same steps. _artifactSide records which pane is in
 * view, so a repeated swipe in the same direction does nothing. DoShow starts on the stats pane.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureHorde : UIContainer, IGestureHandler, IUIHandler
{
    ButtonUIElement _gameCenterButton;
    SlidingPane _statsPane;

    UITextElement _name;
    UITextElement _goldFound;
    UITextElement _compleation;
    UITextElement _combatVictoriesRatio;
    UITextElement _monstersKilled;
    UITextElement _deaths;
    UITextElement _favoriteWeapon;
    UITextElement _platinumStars;
    UI3DIcon _platinumStarIcon;
    UI3DIcon _favoriteWeaponIcon;

    SlidingPane _artifactsPane;
    List<ArtifactSetDisplay> _setDisplays;

    ButtonUIElement _rightArrow;
    ButtonUIElement _leftArrow;

    /// <summary>
    /// Saved in InitializeElement and restored in DoDestroy; scale is not saved and is reset to 1
    /// on destroy.
    /// </summary>
    Vector3 oldPlayerPos;
    Quaternion oldRotation;
    /// <summary>
    /// False while the stats pane is in view and true while the artifact pane is; it decides which
    /// swipe direction has an effect.
    /// </summary>
    bool _artifactSide;

    public TreasureHorde()
        : base()
    {
    }

    protected override void InitializeElement()
    {
        PlayerData player = GameManager.GetCurrentPlayer();
        
        // The player must be captured before it is moved below, or DoDestroy would return it to
        // the showcase spot.
        oldPlayerPos = player.transform.position;
        oldRotation = player.transform.rotation;

        // Places the player at relative screen point (0.75, 0.09), the bottom right, at depth 6.8
        // through UICamera, then sets a fixed rotation and a 5.5 scale.
        player.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.75f, 0.09f), 6.8f);
		player.transform.eulerAngles = new Vector3( 5f, 190f, 0f );
		player.transform.localScale = new Vector3( 5.5f, 5.5f, 5.5f );

		// Requires a child named "model" with an Animation holding a "store" clip; DoDestroy
		// switches it back to "idle".
		player.transform.FindChild( "model" ).GetComponent<Animation>().Play( "store" );

        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/TreasureHoardBackground");
        background.SetToFullScreen(7.4f, true, false);
        background.transform.parent = transform;

        _statsPane = SlidingPane.CreateSlidingPane();
        _statsPane.transform.parent = transform;

        // Off screen to the left
        _statsPane.InitializeSlider(new Vector2(-0.50f, 0.50f), new Vector2(0.50f, 0.50f), 0.5f, 0.0f, 1.0f, false);

        _artifactsPane = SlidingPane.CreateSlidingPane();
        _artifactsPane.transform.parent = transform;

        // Off screen to the right
        _artifactsPane.InitializeSlider(new Vector2(1.50f, 0.50f), new Vector2(0.50f, 0.50f), 0.5f, 0.0f, 1.0f, false);

        UI3DIcon statsPanel = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/PlayerStatisticsPanel");
        statsPanel.SetToFullScreen(1.0f, true, false);
        // The panel art starts at x -0.5, the stats pane's start point, and is parented to that
        // pane so it moves with it.
        statsPanel.SetRelativeScreenPosition(new Vector2(-0.50f, 0.50f), -1.0f);
        statsPanel.transform.parent = _statsPane.transform;

        float lvl = statsPanel.GetLevel();

        UI3DIcon artifactsPanel = UI3DIcon.Create3DIcon("UITextures/TreasureHoard/ArtifactPanel");
        artifactsPanel.SetToFullScreen(1.0f, true, false);
        // Mirror of the stats panel: it starts at x 1.5, the artifact pane's start point, and is
        // parented to that pane.
        artifactsPanel.SetRelativeScreenPosition(new Vector2(1.50f, 0.50f), -1.0f);
        artifactsPanel.transform.parent = _artifactsPane.transform;

        // Subscribes to "Swipe" gestures; DoDestroy removes this subscription.
        GestureManager.GetInstance().AddGestureListener("Swipe", this);

        _rightArrow = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowRight", "UITextures/LandmarkPanel/PanelArrowRightPush", null);
        _leftArrow = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowLeft", "UITextures/LandmarkPanel/PanelArrowLeftPush", null);
        _rightArrow.SetPixelDimensions(128, 128);
        _leftArrow.SetPixelDimensions(128, 128);
        _rightArrow.SetRelativeScreenPosition( new Vector2(0.95f, 0.5f), 0.9f );
        _leftArrow.SetRelativeScreenPosition(new Vector2(0.05f, 0.5f), 0.9f);
        _rightArrow.AddListener(this);
        _leftArrow.AddListener(this);

        GrowIconEffect growRight = _rightArrow.gameObject.AddComponent<GrowIconEffect>();
        GrowIconEffect growLeft = _leftArrow.gameObject.AddComponent<GrowIconEffect>();
        growRight._growRate = 0.5f;
        growRight._maxSize = 0.5f;
        growLeft._growRate = 0.5f;
        growLeft._maxSize = 0.5f;

        _rightArrow.transform.parent = transform;
        _leftArrow.transform.parent = transform;

		string name = "Adventurer";
		// Falls back to "Adventurer" when the OpenFeint local user name is null or empty.
		if( OpenFeint.localUserName != null && !OpenFeint.localUserName.Equals( string.Empty ) )
			name = OpenFeint.localUserName;
		_name = UITextElement.CreateText( name, "GRF", 62, -1 );
		
		_goldFound = UITextElement.CreateText(StatsTracker.GetInstance()._goldCollected + " Plundered", "GRF", 35, -1);
		
		// Overall progress is scaled by 100 and floored to a whole percent, so 0.456 shows "45%
		// Completed".
		int completion = Mathf.FloorToInt( 100.0f * StatsTracker.GetInstance().GetOverallProgress() );
		_compleation = UITextElement.CreateText(completion + "% Completed", "GRF", 35, -1);
		
		_combatVictoriesRatio = UITextElement.CreateText(StatsTracker.GetInstance().GetVictoryPercentage() + "% Combat Victory", "GRF", 35, -1);
		_monstersKilled = UITextElement.CreateText(StatsTracker.GetInstance()._monstersKilled + " Monsters Killed", "GRF", 35, -1);
		_deaths = UITextElement.CreateText(StatsTracker.GetInstance()._deaths + " Deaths", "GRF", 35, -1);
		_favoriteWeapon = UITextElement.CreateText("Favorite Weapon:", "GRF", 35, -1);

		_platinumStars = UITextElement.CreateText("x  " + StatsTracker.GetInstance()._mazePlatinumStars, "GRF", 62, -1);

        // The stats rows sit at x -0.80, one screen width left of where they would appear in view.
        // This matches the pane's start at -0.5 against its rest point at 0.5. The rows step down
        // from y 0.84 to 0.24.
        _name.SetRelativeScreenPosition(new Vector2(-0.80f, 0.84f), 0.9f);
        _goldFound.SetRelativeScreenPosition(new Vector2(-0.80f, 0.74f), 0.9f);
        _compleation.SetRelativeScreenPosition(new Vector2(-0.80f, 0.65f), 0.9f);
        _combatVictoriesRatio.SetRelativeScreenPosition(new Vector2(-0.80f, 0.55f), 0.9f);
        _monstersKilled.SetRelativeScreenPosition(new Vector2(-0.80f, 0.44f), 0.9f);
        _deaths.SetRelativeScreenPosition(new Vector2(-0.80f, 0.34f), 0.9f);
        _favoriteWeapon.SetRelativeScreenPosition(new Vector2(-0.80f, 0.24f), 0.9f);
        _platinumStars.SetRelativeScreenPosition(new Vector2(-0.24f, 0.77f), 0.9f);

        _name.SetColor(Color.black);
        _goldFound.SetColor(Color.black);
        _compleation.SetColor(Color.black);
        _combatVictoriesRatio.SetColor(Color.black);
        _monstersKilled.SetColor(Color.black);
        _deaths.SetColor(Color.black);
        _favoriteWeapon.SetColor(Color.black);
        // The star count is white while every other stat is black.
        _platinumStars.SetColor(Color.white);

        _name.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _goldFound.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _compleation.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _combatVictoriesRatio.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _monstersKilled.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _deaths.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _favoriteWeapon.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);
        _platinumStars.SetAlignment(TextAnchor.MiddleLeft, TextAlignment.Left);

        // Parenting to the stats pane makes the text move with that pane's slide.
        _name.transform.parent = _statsPane.transform;
		_goldFound.transform.parent = _statsPane.transform;
        _compleation.transform.parent = _statsPane.transform;
        _combatVictoriesRatio.transform.parent = _statsPane.transform;
        _monstersKilled.transform.parent = _statsPane.transform;
        _deaths.transform.parent = _statsPane.transform;
        _favoriteWeapon.transform.parent = _statsPane.transform;
        _platinumStars.transform.parent = _statsPane.transform;

        _favoriteWeaponIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootWeapon");
        _favoriteWeaponIcon.SetPixelDimensions(128, 128);
        _favoriteWeaponIcon.SetRelativeScreenPosition(new Vector2(-0.57f, 0.24f), 0.9f);
        _favoriteWeaponIcon.transform.parent = _statsPane.transform;

        _platinumStarIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Platinum Star");
        _platinumStarIcon.SetPixelDimensions(256, 256);
        _platinumStarIcon.SetRelativeScreenPosition(new Vector2(-0.30f, 0.80f), 0.9f);
        _platinumStarIcon.transform.parent = _statsPane.transform;
        GrowIconEffect starEffect = _platinumStarIcon.gameObject.AddComponent<GrowIconEffect>();
        starEffect._growRate = 0.3f;
        starEffect._maxSize = 0.20f;

        // With no favourite weapon, the icon keeps its default loot-weapon texture.
        UnlockableItem favorite = ItemStoreDataBase.getInstance().GetFavoriteWeapon();
        if (favorite != null)
            {
            _favoriteWeaponIcon.SetTexture(favorite.getIcon());
            }

        List<ArtifactSet> sets = ItemStoreDataBase.getInstance()._artifactSets;
        int i = 0;
        _setDisplays = new List<ArtifactSetDisplay>();
        // Each artifact set gets one row on the artifact pane, stepping down 0.128 from y 0.765.
        // Set 0 sits at 0.765 and set 3 at 0.381. The x of 1.59 lies off screen to the right, in
        // line with the pane's start at 1.5.
        foreach (ArtifactSet set in sets)
            {
            ArtifactSetDisplay display = ArtifactSetDisplay.CreateArtifactDisplay(set, true);
            display.SetRelativeScreenPosition(new Vector2(1.590f, 0.765f - 0.128f * i), 0.9f);
            display.transform.parent = _artifactsPane.transform;
            _setDisplays.Add(display);
            i++;
            }
        
        CalculateContainerSettings();
    }

    /// <summary>
    /// Opens on statistics: the stats pane slides in, the artifact pane finishes its slide, and the
    /// left arrow is hidden. This method does not reset _artifactSide.
    /// </summary>
    protected override void DoShow()
        {
        _statsPane.StartSlide(false);
        _artifactsPane.FinishSlide(false);
        _leftArrow.Hide();
        }

    public void Init()
    {
    }

    /// <summary>
    /// SwipeLeft from the stats side shows the artifacts, and SwipeRight from the artifact side
    /// shows the stats. Other gestures, and swipes repeating the current side, change nothing.
    /// Returns true for every event.
    /// </summary>
    public bool HandleGestureEvent(GestureEvent e)
    {
        if (e.GetEventType() == GestureEventType.SwipeLeft && !_artifactSide)
        {
            _statsPane.FinishSlide(false);
            _artifactsPane.StartSlide(false);
            _artifactSide = true;
            _leftArrow.Show();
            _rightArrow.Hide();
        }
        else if (e.GetEventType() == GestureEventType.SwipeRight && _artifactSide)
        {
            _statsPane.StartSlide(false);
            _artifactsPane.FinishSlide(false);
            _artifactSide = false;
            _leftArrow.Hide();
            _rightArrow.Show();
        }

        return true;
    }

    /// <summary>
    /// Arrow clicks run the same switch as swipes but do not check _artifactSide. Each switch hides
    /// the arrow that led to the current side, so an arrow is visible only on the side it leads
    /// away from.
    /// </summary>
    public bool HandleUIEvent(UIEvent e)
    {
        if (e.GetEventType() == UIEventType.ButtonClicked)
        {
            if (e.GetSource() == _rightArrow)
            {
                _statsPane.FinishSlide(false);
                _artifactsPane.StartSlide(false);
                _artifactSide = true;
                _leftArrow.Show();
                _rightArrow.Hide();
            }
            else if (e.GetSource() == _leftArrow)
            {
                _statsPane.StartSlide(false);
                _artifactsPane.FinishSlide(false);
                _artifactSide = false;
                _leftArrow.Hide();
                _rightArrow.Show();
            }
        }

        return true;
    }

    /// <summary>
    /// Restores the player model to scale 1, its saved position and rotation, and the idle
    /// animation. The swipe subscription is removed only while GestureManager still exists.
    /// base.DoDestroy runs last.
    /// </summary>
    public override void DoDestroy()
    {
        PlayerData player = GameManager.GetCurrentPlayer();
		player.transform.localScale = new Vector3( 1, 1, 1 );
		player.transform.position = oldPlayerPos;
        player.transform.rotation = oldRotation;
		player.transform.FindChild( "model" ).GetComponent<Animation>().Play( "idle" );

        if (GestureManager.Exists())
            {
            GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
            }

        base.DoDestroy();
    }
    
    /// <summary>
    /// Built on a new GameObject and initialized before it is shown, so DoShow's slides act on
    /// panes created in InitializeElement.
    /// </summary>
    public static TreasureHorde CreateTreasureHorde()
    {
        GameObject obj = new GameObject("TreasureHordeUI");
        TreasureHorde ret = obj.AddComponent<TreasureHorde>();
        ret.Initialize();
        ret.Show();
        return ret;
    }
}
