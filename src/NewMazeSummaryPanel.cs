/*
 * Shows the end-of-maze results screen and plays it out as a timed sequence. Gold and XP totals
 * count up, each found item appears in turn, up to three boastings earn or miss a star and may add
 * gold, XP and items, and then gold and maze time roll into a final score. Update drives doNext
 * one stage at a time, waiting on _timeDelay and on the count-up held in the three parallel
 * rolling lists, while _currentStage records progress. Pressing the red button during the sequence
 * calls quickFinish, which runs every remaining stage at once; pressing it afterwards saves the
 * best score, reports the completion, finishes the maze and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewMazeSummaryPanel : UIContainer, IUIHandler {
    
    /// <summary>
    /// Running totals shown in the gold and XP texts. Boasting rewards are added on top of the
    /// collected amounts before the score is worked out from _totalGold.
    /// </summary>
    private int _totalGold;
    private int _totalXP;
    /// <summary>
    /// Number of found items already turned into icons. It indexes MazeSystem's _foundItems, so
    /// doNext adds the next item on each call.
    /// </summary>
    private int _numLoots;
    private float _totalTime;
    
    private float _percentGold;
    private int _finalScore;
    
    /// <summary>
    /// Seconds Update waits before it resumes rolling or advances a stage. Stages and addLoot set
    /// it to pace the sequence.
    /// </summary>
    private float _timeDelay;
    
    /// <summary>
    /// Three parallel lists that share an index per entry: the text element, the whole number it
    /// counts up to, and the float value currently shown. Each new roll replaces all three lists.
    /// </summary>
    private List<UITextElement> _rollingElements;
    private List<int> _rollingTargets;
    private List<float> _rollingValues;
    private bool _rolling;
    
    /// <summary>
    /// One flag per boasting slot, set only when that boasting succeeds. All three true earns the
    /// platinum star at the last stage.
    /// </summary>
    private bool[] stars;
    
    /// <summary>
    /// Index of the next stage for doNext or quickFinish. Values 0 to 7 run stages, and 8 means the
    /// sequence is over.
    /// </summary>
    private int _currentStage;
    private bool _boastingsShowing;
    
    /// <summary>
    /// Artifact set of the most recent artifact shown by addLoot, checked for completion at the
    /// last stage.
    /// </summary>
    private ArtifactSet _setFound;
    
	private UITextElement _success = null;
    private UITextElement _loots = null;
    private UITextElement _score = null;
    private UITextElement _okButtonText;
    private UITextElement _totalGoldText = null;
    private UITextElement _totalXPtext = null;
    private UITextElement _goldInScoreText = null;
    private UITextElement _timeInScoreText = null;
    private UITextElement _finalScoreText = null;
    
    private UI3DIcon _totalGoldIcon = null;
    private UI3DIcon _totalXPIcon = null;
    private List<UI3DIcon> _lootIcons = null;
    private UI3DIcon _goldInScoreIcon = null;
    private UI3DIcon _timeInScoreIcon = null;
    
    private UI3DIcon _star1 = null;
    private UI3DIcon _star2 = null;
    private UI3DIcon _star3 = null;
    private UI3DIcon _platinumStar = null;
    
	private ButtonUIElement _doneButton = null;
    private ButtonUIElement _openFeintButton = null;
    
    private MaskedTexture _goldPile;
    
    /// <summary>
    /// True while the sequence runs. It gates Update and decides whether the red button skips ahead
    /// or closes the panel.
    /// </summary>
    private bool _calculating = true;
	
	protected override void InitializeElement() {
        UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Summary Panel");
        background.SetToFullScreen(9.0f, true, false);
        background.transform.parent = transform;
        
        
        _doneButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
        _doneButton.AddListener(this);
        _doneButton.SetPixelDimensions(256, 128);
        _doneButton.SetRelativeScreenPosition(new Vector2(0.70f, 0.24f), 8.9f);
        _doneButton.transform.parent = transform;
        
        
        _openFeintButton = ButtonUIElement.CreateButton("UITextures/PausePanel/OpenfeintButton_Up", "UITextures/PausePanel/OpenfeintButton_Down", "UITextures/PausePanel/DisabledOpenfeintButton_Down");
        _openFeintButton.SetRelativeScreenPosition(new Vector2(0.95f, 0.075f), 0.1f);
        _openFeintButton.SetPixelDimensions(148, 148);
        _openFeintButton.AddListener(this);


        _openFeintButton.transform.parent = transform;
        
        _success = UITextElement.CreateText("Success!", "GRF", 82, -1);
		_loots = UITextElement.CreateText("Loots", "GRF", 52, -1);
		_score = UITextElement.CreateText("Score", "GRF", 62, -1);
        _okButtonText = UITextElement.CreateText("OK", "GRF", 62, -1);
        _totalGoldText = UITextElement.CreateText("0", "GRF", 52, -1);
        _totalXPtext = UITextElement.CreateText("0", "GRF", 52, -1);
        _goldInScoreText = UITextElement.CreateText("0", "GRF", 42, -1);
        _timeInScoreText = UITextElement.CreateText("0", "GRF", 42, -1);
        _finalScoreText = UITextElement.CreateText("0", "GRF", 62, -1);
        
        Color red = new Color(0.5f, 0.1f, 0.1f);
        _success.SetColor(red);
        _loots.SetColor(red);
        _score.SetColor(red);
        _okButtonText.SetColor(Color.white);
        _totalGoldText.SetColor(Color.black);
        _totalXPtext.SetColor(Color.black);
        _goldInScoreText.SetColor(Color.black);
        _timeInScoreText.SetColor(Color.black);
        _finalScoreText.SetColor(Color.black);
        
        _success.SetRelativeScreenPosition(new Vector2(0.34f, 0.78f), 8.9f);
        _loots.SetRelativeScreenPosition(new Vector2(0.21f, 0.45f), 8.9f);
        _score.SetRelativeScreenPosition(new Vector2(0.23f, 0.23f), 8.9f);
        _okButtonText.SetRelativeScreenPosition(new Vector2(0.7f, 0.235f), 8.8f);
        _totalGoldText.SetRelativeScreenPosition(new Vector2(0.29f, 0.51f), 8.9f);
        _totalXPtext.SetRelativeScreenPosition(new Vector2(0.44f, 0.51f), 8.9f);
        _goldInScoreText.SetRelativeScreenPosition(new Vector2(0.4f, 0.18f), 8.9f);
        _timeInScoreText.SetRelativeScreenPosition(new Vector2(0.5f, 0.18f), 8.9f);
        _finalScoreText.SetRelativeScreenPosition(new Vector2(0.3f, 0.23f), 8.9f);
        _finalScoreText.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Left);
        
        // Keeps the label from catching clicks, so a press on the OK text still reaches
        // _doneButton at nearly the same spot.
        _okButtonText.SetCanBeHit(false);
        	
		_success.transform.parent = transform;
        _loots.transform.parent = transform;
        _score.transform.parent = transform;
        _okButtonText.transform.parent = transform;
        _totalGoldText.transform.parent = transform;
        _totalXPtext.transform.parent = transform;
        _goldInScoreText.transform.parent = transform;
        _timeInScoreText.transform.parent = transform;
        _finalScoreText.transform.parent = transform;
        
		_lootIcons = new List<UI3DIcon>();
        _totalGoldIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/GoldSummary");
        _totalXPIcon = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/XPSummary");
        _goldInScoreIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootGold");
        _timeInScoreIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootTime");
        _star1 = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Earned Star");
        _star2 = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Earned Star");
        _star3 = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Earned Star");
        _platinumStar = UI3DIcon.Create3DIcon("UITextures/SummaryPanel/Platinum Star");
        
        _totalGoldIcon.SetPixelDimensions(256, 256);
        _totalXPIcon.SetPixelDimensions(256, 256);
        _goldInScoreIcon.SetPixelDimensions(128, 128);        
        _timeInScoreIcon.SetPixelDimensions(128, 128); 
        _star1.SetPixelDimensions(128, 128);
        _star2.SetPixelDimensions(128, 128);
        _star3.SetPixelDimensions(128, 128);
        _platinumStar.SetPixelDimensions(256, 256);
        
        _totalGoldIcon.SetRelativeScreenPosition(new Vector2(0.29f, 0.64f), 8.9f);
        _totalXPIcon.SetRelativeScreenPosition(new Vector2(0.44f, 0.64f), 8.9f);
        _goldInScoreIcon.SetRelativeScreenPosition(new Vector2(0.4f, 0.24f), 8.9f);
        _timeInScoreIcon.SetRelativeScreenPosition(new Vector2(0.5f, 0.24f), 8.9f);
		_star1.SetRelativeScreenPosition(new Vector2(0.65f, 0.77f), 8.9f);
		_star2.SetRelativeScreenPosition(new Vector2(0.735f, 0.77f), 8.9f);
		_star3.SetRelativeScreenPosition(new Vector2(0.82f, 0.77f), 8.9f);
        _platinumStar.SetRelativeScreenPosition(new Vector2(0.84f, 0.2f), 8.9f);
		
		_totalGoldIcon.transform.parent = transform;
        _totalXPIcon.transform.parent = transform;
        _goldInScoreIcon.transform.parent = transform;
        _timeInScoreIcon.transform.parent = transform;
        _star1.transform.parent = transform;
        _star2.transform.parent = transform;
        _star3.transform.parent = transform;
        _platinumStar.transform.parent = transform;
        
        // Masked texture whose shown part follows the gold counted so far. Update sets its size
        // between 0.5 and 1.
        _goldPile = MaskedTexture.CreateMaskedTexture("UITextures/SummaryPanel/Gold Pile");
        _goldPile.SetPixelDimensions(512, 512);
        _goldPile.SetRelativeScreenPosition(new Vector2(0.68f, 0.6325f), 8.9f);
        _goldPile._isVertical = true;
        // 25.6 is one twentieth of the 512-pixel size set above.
        _goldPile._pixelIncrementSize = 25.6f;
        _goldPile._unmask = true;
        _goldPile._reverseMask = true;
        _goldPile._updatePosition = false;
        _goldPile.Setup();
        _goldPile.transform.parent = transform;
		
        
        // Starts half shown, matching the 0.5 offset Update adds to the gold fraction.
        _goldPile.SetCurrentSize(0.5f);
        
        
        // Poses the player's model beside the panel. HandleUIEvent puts its position back at the
        // origin when the panel closes.
        PlayerData player = GameManager.GetCurrentPlayer();
        player.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.70f, 0.308f), 5.5f);
        player.transform.eulerAngles = new Vector3(0, 200, 0);
        player.transform.localScale = new Vector3(4, 4, 4);
        
        player.transform.FindChild("model").GetComponent<Animation>().Play("store");
        
        stars = new bool[3];
        stars[0] = false;
        stars[1] = false;
        stars[2] = false;
        
        _calculating = true;
	}
	
	/// <summary>
	/// Stars, the platinum star and the final score stay hidden until the stages reveal them.
	/// </summary>
	protected override void DoShow() {
		_star1.Hide();
        _star2.Hide();
        _star3.Hide();
        _platinumStar.Hide();
        _finalScoreText.Hide();
	}
	
	public void Init() {
		 
	}
	
	/// <summary>
	/// Every event is reported as handled, and both buttons act only on clicks.
	/// </summary>
	public bool HandleUIEvent(UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked) {
			if (e.GetSource() == _doneButton) {
                // While the sequence runs, the first press only skips to the end, so a second
                // press is needed to leave.
                if(_calculating == true)
                {
                    quickFinish();
                }
                else
                {
                    _doneButton.Hide();
                
                    // Mazes without a leaderboard entry submit nothing online but still keep a
                    // local best score.
                    MazeLeaderboardID.initDictionary();
                    
                    
                    if(MazeLeaderboardID.id.ContainsKey(GameStateManager.GetInstance()._currentLoadedMaze))
                        OpenFeint.SubmitHighScore(_finalScore, MazeLeaderboardID.id[GameStateManager.GetInstance()._currentLoadedMaze]);
                    
                    // The best score per maze is replaced only by a strictly higher one; a missing
                    // key counts as 0.
                    if(_finalScore > PlayerPrefs.GetInt("score:"+GameStateManager.GetInstance()._currentLoadedMaze, 0))
                    {
                         PlayerPrefs.SetInt("score:"+GameStateManager.GetInstance()._currentLoadedMaze, _finalScore);
                    }
                	
                    MazeCompletionInfo completionInfo = (MazeCompletionInfo) ScriptableObject.CreateInstance(typeof(MazeCompletionInfo));
            		completionInfo._beenPlayed = true;
            		
            		// Counts every loot icon shown, which includes item rewards from boastings as
            		// well as found items.
            		completionInfo._nonFarmablesFounds = _lootIcons.Count;
            		// Taken from the platinum star's visibility, which stage 7 turns on only when
            		// all three stars are earned.
            		completionInfo._platinumAcquired = _platinumStar.IsShowing();
					
                    // send mazeCompletion event
                    string regionName = GameManager.GetCurrentMaze().GetRegionName();
                    string landmarkName = GameManager.GetCurrentMaze().GetLandmarkName();
                    string mazename = GameManager.GetCurrentMaze().GetMazeName();
                    float compPercent = getCompleationPercent();
                    // Progress fractions are scaled by 100 and truncated to whole percents.
                    ReportingManager.GetInstance().SendMazeCompletionMessage((int)(StatsTracker.GetInstance().GetOverallProgress() * 100), 
                                                                                regionName, (int)(StatsTracker.GetInstance().getRegionProgress(regionName) * 100), 
                                                                                landmarkName, 1, 
                                                                                mazename, 
                                                                                (int)(compPercent * 100), _totalGold);
                    GameStateManager.GetInstance().UnPause();
                    GameStateManager.GetInstance().Pause(false);
                    GameStateManager.GetInstance().FinishMaze(completionInfo);
                    
                    GameManager.GetCurrentPlayer().transform.position = Vector3.zero;
					
                    PlayHavenManager.instance.ContentRequest("beatmaze");
                    
                    _openFeintButton.Hide();
                    DestroyElement();
                }
			}
            else if(e.GetSource() == _openFeintButton)
			{
                // Opens the dashboard only for mazes that have a leaderboard entry; for other
                // mazes the press does nothing.
                if(MazeLeaderboardID.id.ContainsKey(GameStateManager.GetInstance()._currentLoadedMaze))
                    OpenFeint.LaunchDashboardWithLeaderboardID(MazeLeaderboardID.id[GameStateManager.GetInstance()._currentLoadedMaze]);
			}	
		}

		return true;
	}
    
    /// <summary>
    /// With any boastings, 75% is shared over three boasting slots, 10% goes to platinum and 15%
    /// comes from finishing; with none, finishing alone gives 100%. Example: two completed
    /// boastings and no platinum give 2/3 × 0.75 + 0 + 0.15 = 0.65.
    /// </summary>
    private float getCompleationPercent()
    {
        List<Boasting> boastings = BoastingManager.GetInstance().GetBoastings();
        
        bool hasBoastings = boastings.Count > 0;
        
        float BoastingsPercent = hasBoastings ? 0.75f : 0.0f;
        float PlatinumPercent = hasBoastings ? 0.10f : 0.00f;
        
        int boastingsCompleted = 0;
        foreach(Boasting boasting in boastings)
        {
            if(boasting._hasBeenCompleted)
            {
                boastingsCompleted++;
            }
        }
        
        // The divisor is fixed at three, the number of star slots, not the number of boastings in
        // the list.
        float fractionBoastingComplete = boastingsCompleted/3.0f;
        
        float boastingBonus = fractionBoastingComplete * BoastingsPercent;
        float platinumBonus = GameManager.GetCurrentMaze().hasPlatinum() ? PlatinumPercent : 0.0f;
        
        float totalExtras = BoastingsPercent + PlatinumPercent;
        
        return boastingBonus + platinumBonus + (1-totalExtras);
        
    }
    
    /// <summary>
    /// Runs each frame until _calculating turns false. It first resizes the gold pile, then counts
    /// down _timeDelay, or advances the rolling numbers, or, when nothing is rolling, runs the next
    /// stage.
    /// </summary>
    private void Update()
    {
        if(!_calculating) { return; }
        
        // Gold shown so far as a fraction of the maze's gold budget, halved, read back from the
        // text so the pile follows the count-up. Example: 100 shown of a 200 budget gives 0.25, so
        // the pile is set to 0.75.
        float percent = (float.Parse(_totalGoldText.GetText())/GameManager.GetCurrentMaze().GetMazeGoldBudget()) / 2.0f ;
        
        _goldPile.SetCurrentSize(percent + 0.5f);
        
        if(_timeDelay <= 0.0f)
        {
            if(_rolling)
            {
                bool allReached = true;
                for(int i = 0; i < _rollingElements.Count; i++)
                {
                    // Each frame covers 2 × deltaTime of the remaining distance, so the count
                    // slows near its target. At 60 frames per second that is about 3.3% per frame.
                    float newValue = Mathf.Lerp(_rollingValues[i], _rollingTargets[i], Time.deltaTime * 2.0f);

                    _rollingValues[i] = newValue;
                    // Rounding up means the display already shows the target when the 0.5 check
                    // below ends the roll.
                    _rollingElements[i].SetText("" + Mathf.CeilToInt(newValue));
                    
                    // Rolling ends once every element is within 0.5 of its target.
                    if(_rollingTargets[i] - newValue > 0.5f)
                    {
                        allReached = false;
                    }
                }
                // Once every entry is close enough, the next frame falls through to doNext.
                _rolling = !allReached;
            }
            else
            {
                doNext();
            }
        }
        else
        {
            _timeDelay -= Time.deltaTime;   
        }
    }
    
    /// <summary>
    /// Runs the stage at _currentStage once. Stages that start a roll or set _timeDelay make Update
    /// wait before the next call. Stage 1 stays current until every found item has an icon.
    /// </summary>
    private void doNext()
    {
        switch(_currentStage)
        {
            case 0:
                _rollingElements = new List<UITextElement>();
                _rollingTargets = new List<int>();
                _rollingValues = new List<float>();
    
                _rollingElements.Add(_totalGoldText);
                _rollingTargets.Add(MazeSystem.GetInstance().goldCollected);
                _rollingValues.Add(0);
    
                _rollingElements.Add(_totalXPtext);
                _rollingTargets.Add(MazeSystem.GetInstance().xpGained);
                _rollingValues.Add(0);
                
                _rolling = true;
                
                _currentStage++;
                break;
            
            case 1:
                // Read from the stage 0 targets, which still hold the collected amounts because
                // addLoot does not replace the rolling lists.
                _totalGold = _rollingTargets[0];
                _totalXP = _rollingTargets[1];
                
                if(_numLoots < MazeSystem.GetInstance()._foundItems.Count)
                {
                    addLoot(MazeSystem.GetInstance()._foundItems[_numLoots]);
                    _numLoots++;
                }
                else
                {
                    // With all items shown, the boastings pane opens and a one-second pause comes
                    // before the stars.
                    _currentStage++;
                    HomePanel.GetInstance().FillBoastingsPane();
                    HomePanel.GetInstance()._boastingsPane.StartSlide(false);
                    _timeDelay =1.0f;
                }
				
                break;
            
            // Stages 2 to 4 judge boastings 0 to 2 against stars 1 to 3, and a missing boasting
            // leaves its star hidden. addBoasting reads the stage number, so it must run before
            // the increment.
            case 2:
                List<Boasting> boastingsForStar1 = BoastingManager.GetInstance().GetBoastings();
                
                if(boastingsForStar1.Count > 0)
                {
                    addBoasting(boastingsForStar1[0], _star1);
                }
                
                _currentStage++;
                break;
            
            case 3:
                List<Boasting> boastingsForStar2 = BoastingManager.GetInstance().GetBoastings();
                
                if(boastingsForStar2.Count > 1)
                {
                    addBoasting(boastingsForStar2[1], _star2);
                }
                
                _currentStage++;
                break;
            
            case 4:
                List<Boasting> boastingsForStar3 = BoastingManager.GetInstance().GetBoastings();
                
                if(boastingsForStar3.Count > 2)
                {
                    addBoasting(boastingsForStar3[2], _star3);
                }
                 
                _currentStage++;
                
                break;
                
            // Rolls the final gold, including boasting rewards, and the maze time, truncated to
            // whole seconds, up from zero.
            case 5:
                HomePanel.GetInstance()._boastingsPane.FinishSlide(false);
                
                _rollingElements = new List<UITextElement>();
                _rollingTargets = new List<int>();
                _rollingValues = new List<float>();
    
                _rollingElements.Add(_goldInScoreText);
                _rollingTargets.Add(_totalGold);
                _rollingValues.Add(0);  
    
                _rollingElements.Add(_timeInScoreText);
                _rollingTargets.Add((int)MazeSystem.GetInstance().mazeTime);
                _rollingValues.Add(0);
                
                _rolling = true;
                
                _currentStage++;

                break;
                
            case 6:
                 
                // Gold per second of maze time times 10000, truncated. Example: 150 gold in 60
                // seconds gives 2.5 × 10000 = 25000.
                float score = ((float)_totalGold)/MazeSystem.GetInstance().mazeTime;
                _finalScore = (int) (score * 10000.0f);
                
                _finalScoreText.SetText("" + _finalScore);

                _timeDelay = 1.0f;
                
                _currentStage++;
                
                break;
                
            // Swaps the gold and time breakdown for the final score and offers the artifact popup
            // if the last artifact's set is complete. It then saves and ends the sequence.
            case 7:
            
                Vector3 bottomLeft = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.3f, 0.24f), 0.89f);
                Vector3 bottomRight = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.45f, 0.24f), 0.89f);
                    
                Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/SmokeToonEffect", typeof(GameObject)), bottomLeft, Quaternion.identity);
                Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/SmokeToonEffect", typeof(GameObject)), bottomRight, Quaternion.identity);
                
                _finalScoreText.Show();
                
                _timeInScoreIcon.Hide();
                _timeInScoreText.Hide();
                _goldInScoreIcon.Hide();
                _goldInScoreText.Hide();
                
                if(_setFound && _setFound.IsComplete())
                {
                    ArtifactSetPopup.CreateArtifactPopup(_setFound, true);
                }
                GameManager.GetInstance().SaveGame();
                
				// Stops Update, so the next press of the red button closes the panel.
				_calculating = false;
				
                // Platinum needs three succeeded boastings, so a maze with fewer than three
                // boastings cannot earn it.
                if(stars[0] && stars[1] && stars[2])
                {
                    _platinumStar.Show();
                    GrowIconEffect plat = _platinumStar.gameObject.AddComponent<GrowIconEffect>();
                    plat._growRate = 0.2f;
                    plat._maxSize = 0.2f;
                    
                    Vector3 platSpot = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.84f, 0.20f), 8.8f);
                    
                    Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/SmokeToonEffect", typeof(GameObject)), platSpot, Quaternion.identity);
                }
                
                _currentStage++;
                break;
        }
    }
    
    /// <summary>
    /// Runs the current stage and then, through recursion, every later stage up to 7, without
    /// delays, rolls or flashes. Stages doNext has already run are not repeated, so loot and
    /// boasting rewards are granted once.
    /// </summary>
    private void quickFinish()
    {
        switch(_currentStage)
        {
            case 0:
                _totalGoldText.SetText("" + MazeSystem.GetInstance().goldCollected);
                _totalXPtext.SetText("" + MazeSystem.GetInstance().xpGained);
                _currentStage++;
                quickFinish();
                break;
            
            case 1:
                _totalGold = MazeSystem.GetInstance().goldCollected;
                _totalXP = MazeSystem.GetInstance().xpGained;
                
                // Before the boastings, the icon count equals _numLoots, so both point at the same
                // next unshown item.
                for(int i = _lootIcons.Count; i < MazeSystem.GetInstance()._foundItems.Count; i++)
                {
                    addLoot(MazeSystem.GetInstance()._foundItems[_numLoots]);
                    _numLoots++;
                }
                _currentStage++;
                quickFinish();
                break;
                
                
            case 2:
                List<Boasting> boastingsForStar1 = BoastingManager.GetInstance().GetBoastings();
                
                if(boastingsForStar1.Count > 0)
                {
                    addBoasting(boastingsForStar1[0], _star1, false);
                }
                
                 _currentStage++;
                quickFinish();
                break;
            
            case 3:
                List<Boasting> boastingsForStar2 = BoastingManager.GetInstance().GetBoastings();
                
                if(boastingsForStar2.Count > 1)
                {
                    addBoasting(boastingsForStar2[1], _star2, false);
                }
                  _currentStage++;
                quickFinish();
                break;
            
            case 4:
                List<Boasting> boastingsForStar3 = BoastingManager.GetInstance().GetBoastings();
                
                if(boastingsForStar3.Count > 2)
                {
                    addBoasting(boastingsForStar3[2], _star3, false);
                }
                 _currentStage++;
                quickFinish();
                break;
                
            // Writes the final numbers straight into every text, overwriting any roll still in
            // progress.
            case 5:
                 HomePanel.GetInstance()._boastingsPane.FinishSlide(false);
                
                _totalGoldText.SetText("" + _totalGold);
                _totalXPtext.SetText("" + _totalXP);
                _goldInScoreText.SetText("" + _totalGold);
                _timeInScoreText.SetText("" + (int) MazeSystem.GetInstance().mazeTime);
                
                _currentStage++;
                quickFinish();
                break;
                
            case 6:
                 
                float score = ((float)_totalGold)/MazeSystem.GetInstance().mazeTime;
                _finalScore = (int) (score * 10000.0f);
                
                _finalScoreText.SetText("" + _finalScore);
                
                _currentStage++;
                quickFinish();
                break;
                
            case 7:
            
                Vector3 bottomLeft = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.3f, 0.24f), 0.89f);
                Vector3 bottomRight = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.45f, 0.24f), 0.89f);
                    
                Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/SmokeToonEffect", typeof(GameObject)), bottomLeft, Quaternion.identity);
                Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/SmokeToonEffect", typeof(GameObject)), bottomRight, Quaternion.identity);
                
                _finalScoreText.Show();
                
                _timeInScoreIcon.Hide();
                _timeInScoreText.Hide();
                _goldInScoreIcon.Hide();
                _goldInScoreText.Hide();
                
                if(_setFound && _setFound.IsComplete())
                {
                    ArtifactSetPopup.CreateArtifactPopup(_setFound, true);
                }
                GameManager.GetInstance().SaveGame();
                
                _calculating = false;
				
                if(stars[0] && stars[1] && stars[2])
                {
                    _platinumStar.Show();
                    GrowIconEffect plat = _platinumStar.gameObject.AddComponent<GrowIconEffect>();
                    plat._growRate = 0.2f;
                    plat._maxSize = 0.2f;
                    
                    Vector3 platSpot = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.84f, 0.20f), 8.8f);
                    
                    Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/SmokeToonEffect", typeof(GameObject)), platSpot, Quaternion.identity);
                }
                
                _currentStage++;
                break;
        }
    }
    
    /// <summary>
    /// Shows one item as a loot icon and records the find. The count is taken after adding, so
    /// icons sit 0.08 apart starting at x 0.21; the third goes at 0.13 + 0.24 = 0.37.
    /// </summary>
    private void addLoot(UnlockableItem item)
    {
        UI3DIcon loot = UI3DIcon.Create3DIcon(item.getIcon());
        loot.SetPixelDimensions(128, 128);
		_lootIcons.Add(loot);
        loot.SetRelativeScreenPosition(new Vector2(0.13f+ (0.08f * _lootIcons.Count), 0.365f), 8.9f);
        loot.transform.parent = transform;
        item.isVisible = true;
        
        // During the FindersKeepersDay event, found items are also made usable.
        if(FutureEventsManager.GetInstance().IsEventActive(DateEventType.FindersKeepersDay))
        {
            item.isUsable = true;
        }
        
        loot.Show();
        
        // Pause before the next step: 0.5 seconds, or 1.5 for artifacts, which also open a
        // slide-in panel.
        _timeDelay = 0.5f;
        
        if(item._artifact)
        {
            StatsTracker.GetInstance().artifactFound();
            // Overwrites any earlier set, so only the last artifact's set is checked at the end.
            _setFound = ItemStoreDataBase.getInstance().GetArtifactSet(item);
            ArtifactSlideInPanel.CreateArtifactSlider(_setFound);
            _timeDelay = 1.5f;
            
            ItemStoreDataBase.getInstance()._hasNewArtifact = true;

            ReportingManager.GetInstance().SendArtifactCollectedMessage(item.name);
        }
        else
        {
            ItemStoreDataBase.getInstance()._hasNewItem = true;
        }
        // Weapons and shields both count as weapons, and any other item that is not an artifact
        // counts as armor.
        if(item.GetComponent<WeaponData>()) {
            StatsTracker.GetInstance().foundWeapon();
        } else if(item.GetComponent<ShieldData>()) {
            StatsTracker.GetInstance().foundWeapon();
        } else if (!item._artifact) {
            StatsTracker.GetInstance().foundArmor();
        }
    }
    
    /// <summary>
    /// On success, and only while the boasting is active, pays gold and XP to the player at once
    /// and starts a roll of the totals from their current values. On failure it shows an unearned
    /// star and pauses one second. quickFinish passes false for shouldFlash to skip the flash
    /// effect.
    /// </summary>
    private void addBoasting(Boasting boast, UI3DIcon star, bool shouldFlash = true)
    {
        // Slot 0 to 2 for stages 2 to 4, which requires that the caller has not yet incremented
        // _currentStage.
        int boastNum = _currentStage - 2;
        
        // Flash spot beside the boasting row: y is 0.525, 0.395 or 0.265 for slots 0 to 2.
        Vector3 pos = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(0.175f, 0.525f - 0.13f*boastNum), 0.1f);
        
        
        if(boast._condition.GetCurrentStatus() == BoastingStatus.Success && BoastingManager.GetInstance().IsBoastingActive(boast))
        {
            stars[boastNum] = true;
            _rollingElements = new List<UITextElement>();
            _rollingTargets = new List<int>();
            _rollingValues = new List<float>();

            _rollingElements.Add(_totalGoldText);
            _rollingTargets.Add(_totalGold + boast._goldReward);
            _rollingValues.Add(_totalGold);
            
            int mazeLevel = MazeSystem.GetInstance().mazeLevel;
            int playerLevel = GameManager.GetCurrentPlayer().GetLevel();
            
            // 40 × level / 5 is exactly 8 × mazeLevel, scaled by ((2·maze + 10)/(player + maze +
            // 10))^2.5, plus 1, truncated. Example: maze 5 and player 5 give 40 + 1 = 41; maze 5
            // and player 10 give 40 × 0.8^2.5 ≈ 22.9, plus 1, so 23.
            int xp = (int) ((((40*mazeLevel)/5)*(Mathf.Pow((2*mazeLevel + 10), 2.5f)/Mathf.Pow((playerLevel + mazeLevel + 10), 2.5f))) + 1);
            
            GameManager.GetCurrentPlayer().AddExperiencePoints(xp, false);
            GameManager.GetCurrentPlayer().AddGold(boast._goldReward);
            
            _rollingElements.Add(_totalXPtext);
            _rollingTargets.Add(_totalXP + xp);
            _rollingValues.Add(_totalXP);
            
            // The item reward and completion count come only on the first success, while gold and
            // XP are paid every time. addLoot here also sets _timeDelay, which delays the roll.
            if(boast._hasBeenCompleted == false)
            {
                if(boast._itemReward != null)
                {
                    ItemStoreDataBase.getInstance().getItem(boast._itemReward.name).isUsable = true;
                    addLoot(boast._itemReward);
                }
                StatsTracker.GetInstance().completeBoasting();
            }
        
            boast._hasBeenCompleted = true;
            
            star.Show();
            
            // Totals move to the roll targets now, so a later boasting starts its roll from here.
            _totalGold += boast._goldReward;
            _totalXP += xp;
            
            _rolling = true;

            
            if(shouldFlash){Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/BoastingFlashGreenEffect", typeof(GameObject)), pos, Quaternion.identity);}
        }
        else
        {
            // A failed or inactive boasting still shows its star, with the unearned texture.
            star.SetTexture("UITextures/SummaryPanel/Unearned Star");
            
            if(shouldFlash){Object.Instantiate(AssetLoader.Load("Textures/UITextures/PausePanel/BoastingFlashRedEffect", typeof(GameObject)), pos, Quaternion.identity);}
            star.Show();
            _timeDelay = 1.0f;
        } 
    }
    
    /// <summary>
    /// Builds the panel on a new GameObject and hides the home panel in its favour; the sequence
    /// then advances frame by frame through Update.
    /// </summary>
    public static NewMazeSummaryPanel CreateSummary()
    {
        
        GameObject go = new GameObject("MazeSummaryPanel");
        NewMazeSummaryPanel panel = go.AddComponent<NewMazeSummaryPanel>();
        panel.Initialize();

        HomePanel.GetInstance().Hide();
        panel.Show();
        return panel;
        
    } 
}
