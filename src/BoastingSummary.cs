/*
 * Shows one boasting's result on a summary row and animates it: the progress count, then gold,
 * then XP count up in turn, each over about one second. InitializeWithBoasting zeroes the values,
 * precomputes the XP reward and records whether the row is active. An outside call to rollNext
 * starts the sequence; Update advances the current counter each frame and calls rollNext when it
 * reaches its target. Gold and XP are granted to the player on entering the gold stage, and only
 * for a successful condition.
 */
using UnityEngine;


public class BoastingSummary : UIContainer {
    private UI3DIcon _boastingIcon;

    private UI3DIcon _star;
    private UI3DIcon _goldIcon;
    private UI3DIcon _xpIcon;
    private UI3DIcon _itemIcon;
    private UI3DIcon _disabledOverlay;


    private UITextElement _compleation;
    private UITextElement _goldValue;
    private UITextElement _xpValue;

    private Boasting boast;
    private bool _isActive;

	/// <summary>
	/// _rolling, _rollTarget, _startTime and currentRoller form the animation state; currentRoller
	/// is the element counting up, null before the first stage and after the last.
	/// </summary>
	public bool _rolling;
	private int _rollTarget;
	private float _startTime;
	private UITextElement currentRoller;


    /// <summary>
    /// XP shown in the XP stage, computed once in InitializeWithBoasting from the player's level at
    /// that moment.
    /// </summary>
    private int _xpReward;

    protected override void InitializeElement() {
        _boastingIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingIcons/BoastingBountiful");
        _star = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingStar");
		
		
        _goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootGold");
        _xpIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootXP");
        _itemIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootArmor");

        _compleation = UITextElement.CreateText(string.Empty, "GRF", 42f, -1);
        _goldValue= UITextElement.CreateText(string.Empty, "GRF", 42f, -1);
        _xpValue = UITextElement.CreateText(string.Empty, "GRF", 42f, -1);

        _boastingIcon.SetPixelDimensions(84f, 84f);
        _star.SetPixelDimensions(58f, 58f);
        _goldIcon.SetPixelDimensions(82f, 82f);
        _xpIcon.SetPixelDimensions(82f, 82f);
        _itemIcon.SetPixelDimensions(84f, 84f);
		
		_goldIcon.SetCanBeHit(false);
		_itemIcon.SetCanBeHit(false);

        _star.SetCanBeHit(false);
        _boastingIcon.SetCanBeHit(false);
        _xpIcon.SetCanBeHit(false);
        _compleation.SetCanBeHit(false);
        _goldValue.SetCanBeHit(false);
        _xpValue.SetCanBeHit(false);

        _goldIcon.SetRelativeScreenPosition(new Vector2(0.51f, 0.52f), 0.1f);
        _itemIcon.SetRelativeScreenPosition(new Vector2(0.6f, 0.5f), 0.1f);

        _star.SetRelativeScreenPosition(new Vector2(0.4f, 0.47f), 0.05f);
        _boastingIcon.SetRelativeScreenPosition(new Vector2(0.38f, 0.5f), 0.1f);
        _xpIcon.SetRelativeScreenPosition(new Vector2(0.57f, 0.52f), 0.1f);
        _compleation.SetRelativeScreenPosition(new Vector2(0.45f, 0.5f), 0.1f);
        _goldValue.SetRelativeScreenPosition(new Vector2(0.51f, 0.47f), 0.1f);
        _xpValue.SetRelativeScreenPosition(new Vector2(0.57f, 0.47f), 0.1f);

        _goldIcon.transform.parent = this.transform;
        _itemIcon.transform.parent = this.transform;
        _star.transform.parent = this.transform;
        _boastingIcon.transform.parent = this.transform;
        _xpIcon.transform.parent = this.transform;
        _compleation.transform.parent = this.transform;
        _goldValue.transform.parent = this.transform;
        _xpValue.transform.parent = this.transform;

        _disabledOverlay = UI3DIcon.Create3DIcon("UITextures/HUD/Boasting/DisabledBoastingHighlight");
        _disabledOverlay.SetPixelDimensions(400f, 82f);
        _disabledOverlay.SetRelativeScreenPosition(new Vector2(0.46f, 0.5f), 0.05f);
        _disabledOverlay.transform.parent = this.transform;

        CalculateContainerSettings();
    }
    
    /// <summary>
    /// Besides filling the row, this marks the passed Boasting itself as completed when its
    /// condition already reports Success.
    /// </summary>
    public void InitializeWithBoasting(Boasting boasting,bool active) {
        _boastingIcon.SetTexture(BoastingSetup.GetBoastingIcon(boasting._boastingType));

        _goldValue.SetText("" + 0);
		_xpValue.SetText("" + 0);
        // Boolean conditions have no count, so the 0/desired text is replaced with three dashes.
        _compleation.SetText("" + 0 + "/" + boasting._condition._desiredValue);
		if(boasting._condition.IsBoolean()) {
			_compleation.SetText("---");
		} 
		
        Color color = new Color(0.5f, 0.1f, 0.1f);
        _goldValue.SetColor(color);
		_xpValue.SetColor(color);
        _compleation.SetColor(color);

        int playerLvl = GameManager.GetCurrentPlayer().GetLevel();
        int levelReq = MazeSystem.GetInstance().mazeLevel;

        // Same formula as the selection display, but the maze level comes from MazeSystem; level 5
        // with player level 5 gives 41.
        _xpReward = (int)(40 * levelReq / 5 * (Mathf.Pow(2 * levelReq + 10, 2.5f) / Mathf.Pow(playerLvl + levelReq + 10, 2.5f)) + 1);
		
		if(boasting._condition.GetCurrentStatus() == BoastingStatus.Success) {
			boasting._hasBeenCompleted = true;
		}
		
		boast = boasting;
        _isActive = active;
    }

    /// <summary>
    /// Star and item icon stay hidden until rollNext reveals them. An inactive row grays its
    /// numbers and keeps the disabled overlay, which only an active row hides.
    /// </summary>
    protected override void DoShow() {
        base.DoShow();
        _star.Hide();
        _itemIcon.Hide();

        if (_isActive) {
            _disabledOverlay.Hide();
        } else {
            Color color = new Color(0.5f, 0.5f, 0.5f);
            _goldValue.SetColor(color);
            _xpValue.SetColor(color);
            _compleation.SetColor(color);
        }
    }

    public static BoastingSummary CreateBoastingSummary() {
		GameObject obj = (GameObject)(Instantiate (AssetLoader.Load("UI/BoastingSummary", typeof(GameObject))));
		BoastingSummary d = obj.GetComponent<BoastingSummary>();
		d.Initialize();
		return d;
	}
	
	/// <summary>
	/// Lerp clamps its third argument to 0..1, so each stage counts from 0 to _rollTarget over one
	/// second after _startTime: with a target of 50, half a second in shows 25.
	/// </summary>
	public void Update() {
		if(_rolling) {
			
			int elapsedValue = (int)Mathf.Lerp(0f, _rollTarget, Time.time - _startTime);
			if(currentRoller == _compleation) {
				currentRoller.SetText("" + elapsedValue + "/" + boast._condition._desiredValue);
				// A boolean condition shows its ToString text instead of a count and moves
				// straight on to the gold stage.
				if(boast._condition.IsBoolean()) {
					currentRoller.SetText(boast._condition.ToString());
					rollNext();
				} 
			} else {
				currentRoller.SetText(""+elapsedValue);
			}
		
			
			
			// Once a second has passed Lerp returns exactly the target, so the cast value matches
			// and the next stage starts; a target of 0 matches on the first frame.
			if(elapsedValue == _rollTarget) {
				rollNext();
			}
		}
		
	}
	/// <summary>
	/// State machine keyed on currentRoller: null to completion count, then gold, then XP, then
	/// back to null with rolling stopped. Inactive rows never start. Every call resets _startTime
	/// so the next counter starts from zero.
	/// </summary>
	public void rollNext() {
		
		//Show the next in the list.
		if(_isActive) {
			if(currentRoller == null) {
				_rolling = true;
				currentRoller = _compleation;
				_rollTarget = (int)boast._condition.GetCurrentValue();
			} else if(currentRoller == _compleation) {
	            currentRoller = _goldValue;
				
				_rollTarget = 0;
				
				// Only a successful condition sets a gold target, turns the texts green, shows the
				// star and pays out gold and XP at once; otherwise gold and XP count to 0.
				if(boast._condition.GetCurrentStatus() == BoastingStatus.Success) {
					_rollTarget = boast._goldReward;
					Color color = new Color(0.1f, 0.5f, 0.1f);
					_goldValue.SetColor(color);
					_xpValue.SetColor(color);
					_compleation.SetColor(color);
		            _star.Show();
		            grantXP();
					GameManager.GetCurrentPlayer().AddGold(boast._goldReward);
				} 
			} else if(currentRoller == _goldValue) {
	            currentRoller = _xpValue;
				if(boast._condition.GetCurrentStatus() == BoastingStatus.Success) {
					_rollTarget = _xpReward;
				} else {
					_rollTarget = 0;
				}
			} else if(currentRoller == _xpValue) {
				currentRoller = null;
			    // The item icon appears only after the XP stage ends, and only if the boasting has
			    // an item reward.
			    if (boast._itemReward != null) {
			        _itemIcon.Show();
			    }
				_rolling = false;
			}
		}
		_startTime = Time.time;
	}

    /// <summary>
    /// Recomputes XP from the player's current level instead of reading _xpReward, then adds it;
    /// the amount matches _xpReward while both levels are unchanged since InitializeWithBoasting.
    /// </summary>
    public void grantXP() {
        int levelReq = MazeSystem.GetInstance().mazeLevel;
        int playerLvl = GameManager.GetCurrentPlayer().GetLevel();
        int xpReward = (int)(40 * levelReq / 5 * (Mathf.Pow(2 * levelReq + 10, 2.5f) / Mathf.Pow(playerLvl + levelReq + 10, 2.5f)) + 1);
        GameManager.GetCurrentPlayer().AddExperiencePoints(xpReward, false);
    }
}
