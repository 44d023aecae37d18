/*
 * Victory screen shown at the end of combat: the enemy name, a plain or perfect ribbon, and gold
 * and XP counters that count up from zero one after the other. The factory stores the enemy name,
 * gold, XP and perfect flag before Initialize, because InitializeElement reads the name and the
 * gold target. DoShow then hides whichever ribbon does not apply. Update animates gold, then
 * rollNext switches to XP and finally stops the animation. Pressing OK ends combat, opens the
 * curtains and destroys the panel's GameObject.
 */
using UnityEngine;

public class BattleSummaryPanel : UIContainer, IUIHandler {

	private ButtonUIElement _doneButton;
	private UI3DIcon _blueRibbon;
	private UI3DIcon _copperRibbon;
	private UI3DIcon _xpIcon;
	private UI3DIcon _goldIcon;
	private UITextElement _victoryText;
	private UITextElement _youDefeatedText;
	private UITextElement _enemyNameText;
	private UITextElement _yourSpoilsText;
	private UITextElement _doneButtonText;
	private UITextElement _xpText;
	private UITextElement _goldText;
	/// <summary>
	/// Counter animation state: the text being counted, its final value, the time counting began,
	/// and whether counting continues.
	/// </summary>
	private UITextElement rollingElement;
	private int rollingTarget;
	private float rollTime;
	private bool rolling;
	
	private int _xp;
	private int _gold;
	private bool _perfectVictory;
	private string _enemyName;
	
	protected override void InitializeElement() {

		UI3DIcon panelBackground = UI3DIcon.Create3DIcon("UITextures/BattleSummaryPanel/BattleSummaryPanelBackground");
		panelBackground.SetToFullScreen(0.5f,true,false);
		panelBackground.SetRelativeScreenPosition(new Vector2(0.5f,0.5f),0.5f);
		panelBackground.transform.parent = transform;

		_doneButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_doneButton.AddListener(this);
		_doneButton.SetPixelDimensions(256,128);
		_doneButton.SetRelativeScreenPosition(new Vector2(0.5f,0.22f),0.4f);
		_doneButton.transform.parent = transform;
		
		// The label sits at depth 0.3, in front of the button at 0.4. It cannot be hit, so clicks
		// reach the button.
		_doneButtonText = UITextElement.CreateText("OK", "GRF",62, -1);
		_doneButtonText.SetCanBeHit(false);
		_doneButtonText.SetColor(Color.white);
		_doneButtonText.SetRelativeScreenPosition(new Vector2(0.5f,0.22f),0.3f);
		_doneButtonText.transform.parent = transform;

		_victoryText = UITextElement.CreateText("Victory!", "GRF",82, -1);
		_youDefeatedText = UITextElement.CreateText("You Defeated:", "GRF",50, -1);
		_enemyNameText = UITextElement.CreateText(_enemyName, "GRF",52, -1);
		_yourSpoilsText = UITextElement.CreateText("Your Spoils:", "GRF",52, -1);
		
		_victoryText.SetColor(new Color(0.5f,0.1f,0.1f));
		_youDefeatedText.SetColor(new Color(0.5f,0.1f,0.1f));
		_enemyNameText.SetColor(new Color(0.5f,0.1f,0.1f));
		_yourSpoilsText.SetColor(new Color(0.5f,0.1f,0.1f));
		
		_victoryText.SetRelativeScreenPosition(new Vector2(0.5f, 0.76f),0.3f);
		_youDefeatedText.SetRelativeScreenPosition(new Vector2(0.5f, 0.66f),0.3f);
		_enemyNameText.SetRelativeScreenPosition(new Vector2(0.5f, 0.6f),0.3f);
		_yourSpoilsText.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f),0.3f);
		
		_victoryText.transform.parent = transform;
		_youDefeatedText.transform.parent = transform;
		_enemyNameText.transform.parent = transform;
		_yourSpoilsText.transform.parent = transform;

		_copperRibbon = UI3DIcon.Create3DIcon("UITextures/BattleSummaryPanel/VictoryRibbon");
		// Both ribbons share one position, and DoShow hides the one that does not apply.
		_blueRibbon = UI3DIcon.Create3DIcon("UITextures/BattleSummaryPanel/PerfectVictoryRibbon");

		_copperRibbon.SetPixelDimensions(256,256);
		_blueRibbon.SetPixelDimensions(256,256);

		_copperRibbon.SetRelativeScreenPosition(new Vector2(0.8f, 0.2f), 0.3f);
		_blueRibbon.SetRelativeScreenPosition(new Vector2(0.8f, 0.2f), 0.3f);
		
		_copperRibbon.transform.parent = transform;
		_blueRibbon.transform.parent = transform;
		
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/GoldSummary");
		_xpIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/XPSummary");
		
		_goldIcon.SetPixelDimensions(256,256);
		_xpIcon.SetPixelDimensions(256,256);
		
		_goldIcon.SetRelativeScreenPosition(new Vector2(0.43f,0.4f),0.3f);
		_xpIcon.SetRelativeScreenPosition(new Vector2(0.57f,0.4f),0.3f);

		_goldIcon.transform.parent = transform;
		_xpIcon.transform.parent = transform;

		_goldText = UITextElement.CreateText("0", "GRF",42, -1);
		_xpText = UITextElement.CreateText("0", "GRF",42, -1);

		_goldText.SetColor(Color.black);
		_xpText.SetColor(Color.black);

		_goldText.SetRelativeScreenPosition(new Vector2(0.43f, 0.3f), 0.3f);
		_xpText.SetRelativeScreenPosition(new Vector2(0.57f, 0.3f), 0.3f);

		_goldText.transform.parent = transform;
		_xpText.transform.parent = transform;

		// Counting starts with gold at initialization time, so the clock runs from when the panel
		// is built.
		rollingElement = _goldText;
		rollingTarget = _gold;
		rollTime = Time.time;
		rolling = true;
		
	}
	/// <summary>
	/// A perfect victory hides the copper ribbon and retitles the panel; any other result hides the
	/// blue ribbon.
	/// </summary>
	protected override void DoShow() {
		if (_perfectVictory) {
			_copperRibbon.Hide();
			_victoryText.SetText("Perfect Victory!");
		} else {
			_blueRibbon.Hide();
		}
	}

	public void Update() {
		if (rolling) {
			// Lerp clamps its fraction to 0..1, so each counter reaches its target one second
			// after it starts. For example, with a target of 200 it shows 100 after 0.5 s and 200
			// after 1 s, which triggers rollNext. A zero target matches at once and moves straight
			// to the next counter.
			int changeAmount = (int)Mathf.Lerp(0,rollingTarget,Time.time-rollTime);
			rollingElement.SetText("" + changeAmount);
			if (changeAmount == rollingTarget) {
				rollNext();
			}
		}
	}

	/// <summary>
	/// After gold, XP takes over and the clock restarts; once XP is done, counting stops.
	/// </summary>
	private void rollNext() {
		if (rollingElement == _goldText) {
			rollingElement = _xpText;
			rollingTarget = _xp;
			rollTime = Time.time;
		}else {
			rolling = false;
		}
	}
	
	/// <summary>
	/// Only the done button registers this panel as a listener, so any button click here comes from
	/// it. The click ends combat, opens the curtains with no callback, and destroys the whole panel
	/// object.
	/// </summary>
	public bool HandleUIEvent(UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked)  {
			GameStateManager.GetInstance().EndCombat();
			GameStateManager.GetInstance().OpenCurtains(null);
			Destroy(gameObject);
		}
		return true;
	}
	
	public void Init() {
		
	}
	
	/// <summary>
	/// Any gold or XP values stored after Initialize would not affect the rolling, since the gold
	/// target is copied inside InitializeElement.
	/// </summary>
	public static BattleSummaryPanel CreateBattleSummary(string enemyName, int gold, int xp, bool perfect) {
		GameObject summaryObject = new GameObject("BattleSummary");
		BattleSummaryPanel panelContainer = (BattleSummaryPanel)summaryObject.AddComponent(typeof(BattleSummaryPanel));
		
		panelContainer._xp = xp;
		panelContainer._gold = gold;
		panelContainer._perfectVictory = perfect;
		panelContainer._enemyName = enemyName;

		panelContainer.Initialize();
		panelContainer.Show();
		
		return panelContainer;
	}
}
