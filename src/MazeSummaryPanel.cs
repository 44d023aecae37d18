/*
 * Builds the end-of-maze summary screen and reveals its figures as a chain of one-second
 * count-ups. InitializeElement lays out every element and starts the first count. Update advances
 * whichever text is counting, and when that text reaches its target, rollNext picks the next step
 * from the element that just finished: maze gold, XP, kills, found items, each boasting summary in
 * turn, total gold, time and score, then the three star slots one per frame. The done button acts
 * only once starChecking has reached 3; it then submits the score and reports the finished maze.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazeSummaryPanel : UIContainer , IUIHandler {
	private ButtonUIElement _doneButton;
	private ButtonUIElement _openFeintButton;
	private UITextElement _title;
	private UITextElement _doneText;
	private UITextElement _plunders;
	private UITextElement _swag;
	private UITextElement _boastings;
	private UITextElement _totals;
	
	private UITextElement _mazeGold;
	private UITextElement _mazeXp;
	private UITextElement _monstersKilled;
	private UITextElement _totalGold;
	private UITextElement _totalScore;
	private UITextElement _totalTime;
	
	private UI3DIcon _goldIcon;
	private UI3DIcon _xpIcon;
	private UI3DIcon _totalGoldIcon;
	private UI3DIcon _monstersKilledIcon;
	private UI3DIcon _totalTimeIcon;
	
	private UI3DIcon _itemIcon1;
	private UI3DIcon _itemIcon2;
	private UI3DIcon _itemIcon3;
	private UI3DIcon _itemIcon4;
	private UI3DIcon _itemIcon5;
	private UI3DIcon _itemIcon6;
	
	private UI3DIcon _star1;
	private UI3DIcon _star2;
	private UI3DIcon _star3;
	private UI3DIcon _star4;
	
	private UI3DIcon _unearnedStar1;
	private UI3DIcon _unearnedStar2;
	private UI3DIcon _unearnedStar3;
	
	private VerticalScroll _boastingContainer;
	/// <summary>
	/// Holds one summary per boasting in GetBoastings order, so entries 0 to 2 line up with the
	/// three star slots checked at the end.
	/// </summary>
	private List<BoastingSummary> _boastingsList;
	
	/// <summary>
	/// Index of the boasting summary that is counting; Update reads it only while rolling is false,
	/// which first happens when rollNext resets it to 0.
	/// </summary>
	private int _boastRolling;
	/// <summary>
	/// Number of star slots already resolved, from 0 to 3; HandleUIEvent ignores every click until
	/// it is 3.
	/// </summary>
	private int starChecking;
	
	/// <summary>
	/// The text being counted, its final value, the Time.time its count began and whether Update
	/// animates it; rollNext compares rollingElement against the stat fields to decide what comes
	/// next.
	/// </summary>
	private UITextElement rollingElement;
	private int rollingTarget;
	private float rollTime;
	private bool rolling;
	
	/// <summary>
	/// Holds total gold, is then divided by the maze time in seconds, and is finally shown and
	/// submitted multiplied by 100.
	/// </summary>
	private float totalScore;
	
	/// <summary>
	/// Returns the cached panel, otherwise one already in the scene, otherwise a fresh copy of the
	/// UI/MazeSummaryPanel prefab; Initialize runs only on a lookup that finds the cache empty, so
	/// later calls reuse the same panel.
	/// </summary>
	public static MazeSummaryPanel GetInstance() {
		if (_instance == null) {
			_instance = (MazeSummaryPanel)GameObject.FindObjectOfType(typeof(MazeSummaryPanel));
			
			if (_instance == null) {
				GameObject summaryPanelPrefab = (GameObject) GameObject.Instantiate(
					AssetLoader.Load("UI/MazeSummaryPanel", typeof(GameObject))
				);
				_instance = summaryPanelPrefab.GetComponent<MazeSummaryPanel>();
			}
			
			_instance.Initialize();
		}
		
		return _instance;
	}
	
	/// <summary>
	/// Creates every element as a child of this panel, placed by relative screen position, then
	/// sets up the count of maze gold so Update starts counting from this moment.
	/// </summary>
	protected override void InitializeElement () {
		
		//Sets the Background Image
		UI3DIcon backgroundImage = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Summary Panel");
		backgroundImage.SetToFullScreen (1f, true, false);
		backgroundImage.transform.parent = this.transform;
		
		//Done button
		_doneButton = ButtonUIElement.CreateButton (
			"buttons/button_red_smaller_up", 
			"buttons/button_red_smaller_down",
			null);
		_doneButton.AddListener(this);
		_doneButton.SetPixelDimensions(256,128);		
		_doneButton.SetRelativeScreenPosition(new Vector2 (0.7f, 0.24f), 0.5f);		
		_doneButton.transform.parent = this.transform;
		
		//Openfeint button
		_openFeintButton = ButtonUIElement.CreateButton(
			"UITextures/PausePanel/OpenfeintButton_Up", "UITextures/PausePanel/OpenfeintButton_Down",
			"UITextures/PausePanel/DisabledOpenfeintButton_Down");
		_openFeintButton.SetRelativeScreenPosition (new Vector2 (0.95f, 0.075f), 0.1f);
		_openFeintButton.SetPixelDimensions (148f, 148f);
		_openFeintButton.AddListener (this);
		_openFeintButton.transform.parent = this.transform;
		
		//done 
		_doneText = UITextElement.CreateText("OK", "GRF", 64);		
		_doneText.SetColor (Color.white);
		_doneText.SetRelativeScreenPosition(new Vector2 (0.7f,0.23f),0.25f);
		
		//title
		_title = UITextElement.CreateText("Dungeon Completed", "GRF", 64);
		//rank
		_plunders = UITextElement.CreateText("Loots", "GRF", 32);
		//actions
		_boastings = UITextElement.CreateText("Boastings", "GRF", 32);
		//total
		_totals = UITextElement.CreateText("Score", "GRF",64);
		
		//swag
		_swag = UITextElement.CreateText("Swag", "GRF", 32);
		
		_title.SetRelativeScreenPosition(new Vector2 (0.42f,0.76f),0.1f);
		_plunders.SetRelativeScreenPosition(new Vector2 (0.42f,0.68f),0.1f);
		_boastings.SetRelativeScreenPosition(new Vector2 (0.7f,0.68f),0.1f);
		_totals.SetRelativeScreenPosition(new Vector2 (0.23f,0.22f),0.1f);
		_swag.SetRelativeScreenPosition(new Vector2 (0.235f,0.68f),0.1f);
		
		var maroon = new Color (0.5f, 0.1f, 0.1f);
		
		_title.SetColor(maroon);
		_plunders.SetColor(maroon);
		_boastings.SetColor(maroon);
		_totals.SetColor(maroon);
		_swag.SetColor(maroon);
		
		_title.transform.parent = this.transform;
		_doneText.transform.parent = this.transform;
		_plunders.transform.parent = this.transform;
		_boastings.transform.parent = this.transform;
		_totals.transform.parent = this.transform;
		_swag.transform.parent = this.transform;
		
		
		//Icons
		_goldIcon = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootGold");
		_xpIcon = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootXP");
		// The total gold icon reuses the gold texture at a larger size beside the total gold
		// figure.
		_totalGoldIcon = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootGold");
		_monstersKilledIcon = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/EnemyKillIcon");
		_totalTimeIcon = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootTime");

		
		_itemIcon1 = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootArmor");
		_itemIcon2 = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootArmor");
		_itemIcon3 = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootArmor");
		_itemIcon4 = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootArmor");
		_itemIcon5 = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootArmor");
		_itemIcon6 = UI3DIcon.Create3DIcon ("UITextures/BoastingSelectPanel/LootArmor");
		
		_goldIcon.SetPixelDimensions (80, 80);
		_xpIcon.SetPixelDimensions (80, 80);
		_totalGoldIcon.SetPixelDimensions (102, 102);
		_monstersKilledIcon.SetPixelDimensions (112, 112);
		_totalTimeIcon.SetPixelDimensions (102, 102);
		
		_itemIcon1.SetPixelDimensions (102, 102);
		_itemIcon2.SetPixelDimensions (102, 102);
		_itemIcon3.SetPixelDimensions (102, 102);
		_itemIcon4.SetPixelDimensions (102, 102);
		_itemIcon5.SetPixelDimensions (102, 102);
		_itemIcon6.SetPixelDimensions (102, 102);
		
		_goldIcon.SetRelativeScreenPosition (new Vector2(0.235f,0.62f), 0.1f);
		_xpIcon.SetRelativeScreenPosition (new Vector2(0.235f,0.51f), 0.1f);
		_totalGoldIcon.SetRelativeScreenPosition (new Vector2(0.46f,0.25f), 0.1f);
		_monstersKilledIcon.SetRelativeScreenPosition (new Vector2(0.235f,0.39f), 0.1f);
		_totalTimeIcon.SetRelativeScreenPosition (new Vector2(0.56f,0.25f), 0.1f);
		
		_itemIcon1.SetRelativeScreenPosition (new Vector2(0.37f,0.6f), 0.1f);
		_itemIcon2.SetRelativeScreenPosition (new Vector2(0.45f,0.6f), 0.1f);
		_itemIcon3.SetRelativeScreenPosition (new Vector2(0.37f,0.49f), 0.1f);
		_itemIcon4.SetRelativeScreenPosition (new Vector2(0.45f,0.49f), 0.1f);
		_itemIcon5.SetRelativeScreenPosition (new Vector2(0.37f,0.38f), 0.1f);
		_itemIcon6.SetRelativeScreenPosition (new Vector2(0.45f,0.38f), 0.1f);
		
		_goldIcon.transform.parent = this.transform;
		_xpIcon.transform.parent = this.transform;
		_totalGoldIcon.transform.parent = this.transform;
		_monstersKilledIcon.transform.parent = this.transform;
		_totalTimeIcon.transform.parent = this.transform;
		
		_itemIcon1.transform.parent = this.transform;
		_itemIcon2.transform.parent = this.transform;
		_itemIcon3.transform.parent = this.transform;
		_itemIcon4.transform.parent = this.transform;
		_itemIcon5.transform.parent = this.transform;
		_itemIcon6.transform.parent = this.transform;
		
		
		//Stats
		_mazeGold = UITextElement.CreateText("0", "GRF", 42);
		_mazeXp = UITextElement.CreateText("0" , "GRF", 42);
		_totalGold = UITextElement.CreateText("0" , "GRF", 42);
		_totalScore = UITextElement.CreateText("0" , "GRF",62);
		_totalTime = UITextElement.CreateText("0:00" , "GRF", 42);
		_monstersKilled = UITextElement.CreateText("0", "GRF", 42);
		
		_mazeGold.SetRelativeScreenPosition (new Vector2(0.235f,0.57f), 0.1f);
		_mazeXp.SetRelativeScreenPosition (new Vector2(0.235f,0.46f), 0.1f);
		_monstersKilled.SetRelativeScreenPosition (new Vector2(0.235f,0.34f), 0.1f);
		_totalGold.SetRelativeScreenPosition (new Vector2(0.46f,0.19f), 0.1f);
		_totalScore.SetRelativeScreenPosition (new Vector2(0.3f,0.22f), 0.1f);
		_totalTime.SetRelativeScreenPosition (new Vector2(0.56f,0.19f), 0.1f);
		
		_mazeGold.SetColor (Color.black);
		_mazeXp.SetColor (Color.black);
		_monstersKilled.SetColor (Color.black);
		_totalGold.SetColor (Color.black);
		_totalScore.SetColor (Color.black);
		_totalTime.SetColor (Color.black);
		
		// Left alignment lets the score's digits grow rightward from beside the Score heading,
		// whatever their count.
		_totalScore.SetAlignment (TextAnchor.MiddleLeft, TextAlignment.Left);
		
		_mazeGold.transform.parent = this.transform;
		_mazeXp.transform.parent = this.transform;
		_monstersKilled.transform.parent = this.transform;
		_totalGold.transform.parent = this.transform;
		_totalScore.transform.parent = this.transform;
		_totalTime.transform.parent = this.transform;
		
		//Stars
		_star1 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Earned Star");
		_star2 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Earned Star");
		_star3 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Earned Star");
		_star4 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Platinum Star");
		
		_unearnedStar1 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Unearned Star");
		_unearnedStar2 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Unearned Star");
		_unearnedStar3 = UI3DIcon.Create3DIcon ("UITextures/SummaryPanel/Unearned Star");
		
		_star1.SetPixelDimensions (128, 128);
		_star2.SetPixelDimensions (128, 128);
		_star3.SetPixelDimensions (128, 128);
		_star4.SetPixelDimensions (256, 256);
		
		_unearnedStar1.SetPixelDimensions (128, 128);
		_unearnedStar2.SetPixelDimensions (128, 128);
		_unearnedStar3.SetPixelDimensions (128, 128);
		
		_star1.SetRelativeScreenPosition (new Vector2(0.64f,0.78f), 0.1f);
		_star2.SetRelativeScreenPosition (new Vector2(0.72f,0.78f), 0.1f);
		_star3.SetRelativeScreenPosition (new Vector2(0.8f,0.78f), 0.1f);
		_star4.SetRelativeScreenPosition (new Vector2(0.84f,0.19f), 0.1f);
		
		// Unearned stars share the earned stars' positions; rollNext shows at most one of each
		// pair.
		_unearnedStar1.SetRelativeScreenPosition (new Vector2(0.64f,0.78f), 0.1f);
		_unearnedStar2.SetRelativeScreenPosition (new Vector2(0.72f,0.78f), 0.1f);
		_unearnedStar3.SetRelativeScreenPosition (new Vector2(0.8f,0.78f), 0.1f);
		
		_star1.transform.parent = this.transform;
		_star2.transform.parent = this.transform;
		_star3.transform.parent = this.transform;
		_star4.transform.parent = this.transform;
		
		_unearnedStar1.transform.parent = this.transform;
		_unearnedStar2.transform.parent = this.transform;
		_unearnedStar3.transform.parent = this.transform;
		
		//Boasting result
		List<Boasting> boastings = BoastingManager.GetInstance().GetBoastings();
		_boastingsList = new List<BoastingSummary>();
		
		_boastingContainer = VerticalScroll.CreateScroller(-0.02f,0.5f);
		_boastingContainer.transform.parent = this.transform;
		
		foreach(Boasting b in boastings) {
			BoastingSummary bs = BoastingSummary.CreateBoastingSummary ();			
				bs.InitializeWithBoasting (b, BoastingManager.GetInstance().IsBoastingActive(b));
				bs.SetRelativeScreenPosition(Vector2.zero,0.1f);		
				_boastingContainer.AddElement(bs);
				_boastingsList.Add(bs);
		}
		
		_boastingContainer.SetRelativeScreenPosition(new Vector2(0.7f,0.6f),0.1f);
		
		// While rolling is true, Update takes the count branch and never reads this index;
		// rollNext sets it to 0 before the boasting phase.
		_boastRolling = 4;
		rollingElement = _mazeGold;
		rollingTarget = MazeSystem.GetInstance().goldCollected;
		rollTime = Time.time;
		rolling = true;
		
		totalScore = 0;
		
	}
	
	public void Init() {
	}
	
	/// <summary>
	/// After the base show, hides the item icons, stars and done button, because rollNext reveals
	/// each of them only when its step in the sequence arrives.
	/// </summary>
	protected override void DoShow () {
		base.DoShow();
		this._itemIcon1.Hide();
		this._itemIcon2.Hide();
		this._itemIcon3.Hide();
		this._itemIcon4.Hide();
		this._itemIcon5.Hide();
		this._itemIcon6.Hide();
		this._star1.Hide ();
		this._star2.Hide ();
		this._star3.Hide ();
		this._star4.Hide ();
		this._unearnedStar1.Hide ();
		this._unearnedStar2.Hide ();
		this._unearnedStar3.Hide ();
		this._doneButton.Hide ();
		this._doneText.Hide ();
	}
	
	// Update is called once per frame
	public void Update () {
		// Mathf.Lerp clamps its third argument to 0..1, so each count lasts one second: a target
		// of 250 shows 125 after half a second and exactly 250 from one second on, and the int
		// cast truncates the values in between.
		if(rolling){
			int _temp = (int)Mathf.Lerp(0,rollingTarget,(Time.time-rollTime));
			// Time is shown as m:ss; 125 seconds gives minutes 2 and seconds 5, printed as 2:05.
			if(rollingElement==_totalTime){
				//Special Case Time
				int seconds = _temp;
				int minutes = 0;
				if(seconds>=60){
					minutes = seconds/60;
				}
				seconds -= 60*minutes;
				if(seconds<10){
					rollingElement.SetText(minutes+":0"+seconds);
				}else{
					rollingElement.SetText(minutes+":"+seconds);
				}	
			}else{
				rollingElement.SetText((""+_temp));
			}
			
			
			// The clamp stops the value exactly on the target, so this equality holds; for
			// _totalScore it stays true, so rollNext is called on every later frame, which drives
			// the star reveals.
			if(_temp==rollingTarget){
				rollNext();
			}
		}else{
			
			// Waits for the current boasting summary to clear its _rolling flag before starting
			// the next one.
			if(_boastRolling<_boastingsList.Count){
				if(_boastingsList[_boastRolling]._rolling==false){
					rollNextBoast();
				}
			}
		}

	}
	
	/// <summary>
	/// Moves to the next boasting summary; once past the last one, starts counting total gold,
	/// which is the collected gold plus the reward of each boasting whose condition is Success. For
	/// example, 120 gold with rewards of 50 and 30 gives 200.
	/// </summary>
	private void rollNextBoast(){
		_boastRolling++;
		
		if(_boastRolling<_boastingsList.Count){
			_boastingsList[_boastRolling].rollNext();
		}else{
			rollingElement = _totalGold;

			int _gold = MazeSystem.GetInstance().goldCollected;
			List<Boasting> boastings = BoastingManager.GetInstance().GetBoastings();
			foreach(Boasting b in boastings) {
				if(b._condition.GetCurrentStatus()==BoastingStatus.Success){
					_gold+= b._goldReward;
				}
			}
			
			rollingTarget = _gold;
			// totalScore is still 0 at this point, so it becomes the total gold before rollNext
			// divides it by the time.
			totalScore += _gold;
			rollTime = Time.time;
			rolling = true;
		}
	}
	
	/// <summary>
	/// Chooses the next step from the element that just finished counting; each numeric step sets a
	/// new target and restarts rollTime.
	/// </summary>
	private void rollNext(){
		if(rollingElement == _mazeGold){
			rollingElement = _mazeXp;
			rollingTarget = MazeSystem.GetInstance().xpGained;
			rollTime = Time.time;
			rolling = true;
		}else if(rollingElement == _mazeXp){
			rollingElement = _monstersKilled;
			rollingTarget = MazeSystem.GetInstance().monstersKilled;
			rollTime = Time.time;
			rolling = true;
		}else if(rollingElement == _monstersKilled){

			int _itemCount = 0;
			// Each found item is marked visible in the item store; only the first six get an icon
			// slot, and later items are marked but not shown.
			foreach(UnlockableItem unlock in MazeSystem.GetInstance()._foundItems){
				ItemStoreDataBase.getInstance().getItemByItemName(unlock.name).isVisible = true;
				_itemCount++;
				
				switch(_itemCount){
					case 1:
						_itemIcon1.Show ();
						_itemIcon1.SetTexture(unlock.getIcon());
						break;
					case 2:
						_itemIcon2.Show ();
						_itemIcon2.SetTexture(unlock.getIcon());
						break;	
					case 3:
						_itemIcon3.Show ();
						_itemIcon3.SetTexture(unlock.getIcon());
						break;
					case 4:
						_itemIcon4.Show ();
						_itemIcon4.SetTexture(unlock.getIcon());
						break;
					case 5:
						_itemIcon5.Show ();
						_itemIcon5.SetTexture(unlock.getIcon());
						break;
					case 6:
						_itemIcon6.Show ();
						_itemIcon6.SetTexture(unlock.getIcon());
						break;	
				}				
			}
			
			// Stopping the count hands control to Update's boasting branch; with no boastings,
			// rollNextBoast runs at once, and since index 1 is past the empty list, it goes
			// straight to total gold.
			rolling = false;
			_boastRolling = 0;
			if(_boastingsList.Count>0){
				_boastingsList[_boastRolling].rollNext();
			}else{
				rollNextBoast();
			}
		}else if(rollingElement == _totalGold){
			rollingElement = _totalTime;
			rollingTarget = (int)MazeSystem.GetInstance().mazeTime;
			// mazeTime must be read for the target and the division before it is overwritten with
			// -1 below; for example, 200 gold over 80 seconds leaves totalScore at 2.5.
			totalScore = totalScore/MazeSystem.GetInstance().mazeTime;
			
			MazeSystem.GetInstance().mazeTime = -1;
			
			rollTime = Time.time;
			rolling = true;
		}else if(rollingElement == _totalTime){
			rollingElement = _totalScore;
			// A totalScore of 2.5 becomes a displayed target of 250, the same value HandleUIEvent
			// submits.
			rollingTarget = (int)(totalScore*100);
			rollTime = Time.time;
			rolling = true;
			
			MazeSystem.GetInstance().finishedMaze = false;
		}else if(rollingElement == _totalScore){
			List<Boasting> boastings = BoastingManager.GetInstance().GetBoastings();
			// Each call resolves one star slot and returns, so the three slots appear on three
			// successive frames; a slot stays empty when there are not enough boastings to reach
			// it. Once starChecking is 3, no case matches and the code below runs.
			switch(starChecking){
				case 0:
					if(boastings.Count>0){
						if(boastings[0]._condition.GetCurrentStatus()==BoastingStatus.Success){
							_star1.Show();
						}else{
							_unearnedStar1.Show();
						}
					}
					
					starChecking++;
					return;
				case 1:
					if(boastings.Count>1){
						if(boastings[1]._condition.GetCurrentStatus()==BoastingStatus.Success){
							_star2.Show();
						}else{
							_unearnedStar2.Show();
						}
					}
					starChecking++;					
					return;
				case 2:
					if(boastings.Count>2){
						if(boastings[2]._condition.GetCurrentStatus()==BoastingStatus.Success){
							_star3.Show();
						}else{
							_unearnedStar3.Show();
						}
					}
					
					starChecking++;
					return;
				
			
			}
			
			//platinum star
			if(_star1.IsShowing() && _star2.IsShowing() && _star3.IsShowing()){
				_star4.Show();
			}
			
			GameManager.GetInstance().SaveGame();
			
			//done button
			_doneButton.Show();
			_doneText.Show();
			
		}
	}
	
	#region interface IHandler
	/// <summary>
	/// Acts only on button clicks that come after all three star slots are resolved; returns false
	/// in every case.
	/// </summary>
	public bool  HandleUIEvent ( UIEvent e )
	{
		if (e.GetEventType () == UIEventType.ButtonClicked)
		{
			if (starChecking == 3)
			{
				if(e.GetSource() == _doneButton)
				{
					GameStateManager.GetInstance().UnPause();
					
					if (MazeLeaderboardID.id.ContainsKey(GameStateManager.GetInstance()._currentLoadedMaze))
					{
						// The submitted score is totalScore times 100, truncated to int, matching
						// the displayed total.
						OpenFeint.SubmitHighScore((long)(int)(totalScore*100), MazeLeaderboardID.id[Application.loadedLevelName]);
					}
					
					// Records the run as played, with its platinum result, before FinishMaze; the
					// panel then removes itself.
					MazeCompletionInfo mazeCompletionInfo = (MazeCompletionInfo)ScriptableObject.CreateInstance(typeof(MazeCompletionInfo));
					mazeCompletionInfo._beenPlayed = true;
					mazeCompletionInfo._nonFarmablesFounds = 0;
					mazeCompletionInfo._platinumAcquired = _star4.IsShowing();
					
					GameStateManager.GetInstance().FinishMaze(mazeCompletionInfo);
					DestroyElement();
				}
				else if(e.GetSource() == _openFeintButton)
				{
					//Launch openfeint for the maze board
					if (MazeLeaderboardID.id.ContainsKey(Application.loadedLevelName))
					{
						// The dashboard opens only for levels that have a leaderboard entry keyed
						// by the loaded level name.
						int mazeID = MazeLeaderboardID.id[Application.loadedLevelName];
						OpenFeint.LaunchDashboardWithLeaderboardID(mazeID); 
					}
				}
			}
		}
		
		return false;
	}
	#endregion
		
	/// <summary>
	/// Cached panel returned by GetInstance.
	/// </summary>
	private static MazeSummaryPanel _instance;
}
