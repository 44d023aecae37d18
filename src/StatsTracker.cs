using UnityEngine;

/**
 * Tracks statistics. There are two kinds: those that are saved between
 * sessions and those that only last for the game's life.
 * It is a singleton class. Instantiate it using CreateInstance.
 * Firing off multiple stats in one single frame may lead to problems.
 */
public class StatsTracker : StatsEventSubject {

	/// <summary>
	/// Public counters can be changed directly without raising a stat event; the add methods are
	/// the ones that notify listeners.
	/// </summary>
	public int _goldCollected = 0;          //Amount of gold collected
	private int _goldSpent = 0;				//Amount of gold spent
	/// <summary>
	/// Counted by completeDungeon but not written in saveStats or read in loadStats, so it restarts
	/// at zero each session.
	/// </summary>
	private int _mazesCompleted = 0;		//Number of mazes completed.
	private int _boastingsCompleted = 0;    //Number of boastings won.
	public int _monstersKilled = 0;        //Number of monsters killed.
	private int _chestsOpened = 0;			//Number of chests opened.
	private int _artifactsFound = 0;		//Number of ancient artifacts found.
	private int _artifactSetsCompleted = 0; //Number of sets of ancient artifacts completed.
	public int _mazePlatinumStars = 0;      //Number of platinum stars collected in mazes.
	private int _weaponsFound = 0;          //Number of weapons found.
	public int _weaponsUpgraded = 0;       //Number of weapons upgraded.
	public int _armorUpgraded = 0;         //Number of armor (accessories, that is) upgraded.
	private int _armorFound = 0;			//Number of accessories found.
	private int _combatsWon = 0;			//Number of battles some guy's won
	private int _combatsLost = 0;			//Number of battles some guy's lost.
	public int _deaths = 0;                //Number of times the characters died (that would be MetaCharacter, not combat party).
	private float _egyptProgress = 0.0f;	//The city's progress (0 to 1).
	private int _egyptStars = 0;			//The number of boastings in the city (0-3).
	private float _europeProgress = 0.0f;	//The city's progress (0 to 1).
	private int _europeStars = 0;			//The number of boastings in the city (0-3).
	private float _mayaProgress = 0.0f;	//The city's progress (0 to 1).
	private int _mayaStars = 0;			//The number of boastings in the city (0-3).
	private float _asiaProgress = 0.0f;	//The city's progress (0 to 1).
	private int _asiaStars = 0;			//The number of boastings in the city (0-3).

	/// <summary>
	/// Created in loadStats, so GetNextStatEvent only works after CreateInstance has run.
	/// </summary>
	private ObjectPool _statEventPool;	    //Stat event pool.
	
	private static StatsTracker _instance;	//Singleton instance.
	
	/**
	 * Creates the singleton instance of the StatsTracker.
	 * This SHOULD only be called once, but if it is called again, 
	 * it will only create a new instance if there is not one already.
	 */
	public static void CreateInstance() {		
		// A second call while an instance exists does nothing, so stats are loaded only once per
		// game life.
		if (_instance == null) {
			//Create the game object that will hold the StatsTracker.
			GameObject tracker = new GameObject("StatsTracker");
			
			//Add the StatsTracker component to the object.
			_instance = tracker.AddComponent<StatsTracker>();
			
			//Load stats from previous session (if there are any).
			_instance.loadStats();
			
			//Mark the game object as don't destroy.
			DontDestroyOnLoad(tracker);
		
			_instance.InitializeSubject();
		}
	}

	public StatEvent GetNextStatEvent() {
		return (StatEvent)_statEventPool.GetNextFree();
	}
	
	/**
	 * CreateInstance must be called before this method can be called.
	 * Gets the singleton instance of the StatsTracker.
	 * @return Singleton instance.
	 */
	public static StatsTracker GetInstance() {
		return _instance;
	}
	
	/**
	 * Saves the statistics.
	 */
	public void saveStats() {
		// Keys must match loadStats exactly; renaming one here without renaming it there loses
		// that stat on the next load.
		PlayerPrefs.SetInt("Stats - goldCollected", _goldCollected);
		PlayerPrefs.SetInt("Stats - goldSpent", _goldSpent);
		PlayerPrefs.SetInt("Stats - boastingsCompleted", _boastingsCompleted);		
		PlayerPrefs.SetInt("Stats - monstersKilled", _monstersKilled);		
		PlayerPrefs.SetInt("Stats - chestsOpened", _chestsOpened);		
		PlayerPrefs.SetInt("Stats - artifactsFound", _artifactsFound);		
		PlayerPrefs.SetInt("Stats - artifactSetsCompleted", _artifactSetsCompleted);		
		PlayerPrefs.SetInt("Stats - mazePlatinumStars", _mazePlatinumStars);		
		PlayerPrefs.SetInt("Stats - weaponsFound", _weaponsFound);		
		PlayerPrefs.SetInt("Stats - armorFound", _armorFound);		
		PlayerPrefs.SetInt("Stats - weaponsUpgraded", _weaponsUpgraded);
		PlayerPrefs.SetInt("Stats - armorUpgraded", _armorUpgraded);		
		PlayerPrefs.SetInt("Stats - combatsWon", _combatsWon);		
		PlayerPrefs.SetInt("Stats - combatsLost", _combatsLost);		
		PlayerPrefs.SetInt("Stats - deaths", _deaths);		
		PlayerPrefs.SetFloat("Stats - egyptProgress", _egyptProgress);		
		PlayerPrefs.SetInt("Stats - egyptStars", _egyptStars);		
		PlayerPrefs.SetFloat("Stats - europeProgress", _europeProgress);		
		PlayerPrefs.SetInt("Stats - europeStars", _europeStars);		
		PlayerPrefs.SetFloat("Stats - mayaProgress", _mayaProgress);		
		PlayerPrefs.SetInt("Stats - mayaStars", _mayaStars);		
		PlayerPrefs.SetFloat("Stats - asiaProgress", _asiaProgress);		
		PlayerPrefs.SetInt("Stats - asiaStars", _asiaStars);		
	}
	
	/**
	 * Loads the stats from the previous session. If there are none, default values
	 * are used.
	 */
	public void loadStats() {
		// The pool is parented under the tracker so it shares DontDestroyOnLoad and survives scene
		// changes.
		_statEventPool = ObjectPool.CreatePool(ScriptableObject.CreateInstance<StatEvent>(), true);
		_statEventPool.transform.parent = this.transform;
		
		// Missing keys fall back to 0, so a first session starts with every counter at zero.
		_goldCollected = PlayerPrefs.GetInt("Stats - goldCollected", 0);
		_goldSpent = PlayerPrefs.GetInt("Stats - goldSpent", 0);
		_boastingsCompleted = PlayerPrefs.GetInt("Stats - boastingsCompleted", 0);
		_monstersKilled = PlayerPrefs.GetInt("Stats - monstersKilled", 0);
		_chestsOpened = PlayerPrefs.GetInt("Stats - chestsOpened", 0);
		_artifactsFound = PlayerPrefs.GetInt("Stats - artifactsFound", 0);
		_artifactSetsCompleted = PlayerPrefs.GetInt("Stats - artifactSetsCompleted", 0);
		_mazePlatinumStars = PlayerPrefs.GetInt("Stats - mazePlatinumStars", 0);
		_weaponsFound = PlayerPrefs.GetInt("Stats - weaponsFound", 0);
		_armorFound = PlayerPrefs.GetInt("Stats - armorFound", 0);
		_weaponsUpgraded = PlayerPrefs.GetInt("Stats - weaponsUpgraded", 0);
		_armorUpgraded = PlayerPrefs.GetInt("Stats - armorUpgraded", 0);
		_combatsWon = PlayerPrefs.GetInt("Stats - combatsWon", 0);
		_combatsLost = PlayerPrefs.GetInt("Stats - combatsLost", 0);
		_deaths = PlayerPrefs.GetInt("Stats - deaths", 0);
		
		_egyptProgress = PlayerPrefs.GetFloat("Stats - egyptProgress", 0.0f);
		_egyptStars = PlayerPrefs.GetInt("Stats - egyptStars", 0);
		_europeProgress = PlayerPrefs.GetFloat("Stats - europeProgress", 0.0f);
		_europeStars = PlayerPrefs.GetInt("Stats - europeStars", 0);
		_mayaProgress = PlayerPrefs.GetFloat("Stats - mayaProgress", 0.0f);
		_mayaStars = PlayerPrefs.GetInt("Stats - mayaStars", 0);
		_asiaProgress = PlayerPrefs.GetFloat("Stats - asiaProgress", 0.0f);
		_asiaStars = PlayerPrefs.GetInt("Stats - asiaStars", 0);
	}
	
	/**
	 * Adds money to the player's score.
	 * @param amount Amount of money collected
	 */
	public void addRemoveGold(int amount) {
		// Zero counts as spending, but adds nothing since Abs(0) is 0; the event is still sent.
		if(amount > 0) {
			_goldCollected += amount;	
		}
		else {
			// Negative amounts are stored as positive spending, e.g. -30 adds 30 to gold spent.
			_goldSpent += Mathf.Abs(amount);			
		}
		
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.goldChanged);
		// The target is the total collected, not the current balance, so spending never lowers the
		// value listeners see.
		eventToSend.SetTarget(_goldCollected);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
	
	/**
	 * Marks the completion of the maze.
	 */
	public void completeDungeon(string dungeonName, string landmarkName, bool isFinalMaze) {
		_mazesCompleted++;
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.dungeonsCompletedChanged);
		eventToSend.SetTarget(dungeonName);
		// Listeners get the maze name as target, the final-maze flag as object and the landmark
		// name as source, unlike the other stat events.
		eventToSend.SetObject(isFinalMaze);
		eventToSend.SetSource(landmarkName);
		NotifyListeners(eventToSend, true);
	}
	
	/**
 	* Marks the completion of a boasting.
	 */
	public void completeBoasting() {
		_boastingsCompleted++;
		
		// The report goes out before the local event, so it is sent even if a listener fails.
		ReportingManager.GetInstance().SendWagerCompletedMessage();

		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.boastingComplete);
		eventToSend.SetObject(_boastingsCompleted);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
	
	/**
     * Marks the destruction of a monster.
	 */
	public void monsterKilled() {
		_monstersKilled++;
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.monsterKilled);
		eventToSend.SetObject(_monstersKilled);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
 
	/**
 	* Marks a chest being opened.
 	*/
	public void openChest() {
		_chestsOpened++;
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.chestOpened);
		eventToSend.SetObject(_chestsOpened);		
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
	
	/**
	 * Marks an artifact being found.
	 */
	public void artifactFound() {
		_artifactsFound++;
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.artifactFound);
		eventToSend.SetObject(_artifactsFound);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
	
	/**
	 * Marks an artifact set being completed (all three parts found).
	 */
	public void artifactSetComplete() {
		_artifactSetsCompleted++;
		
		//Send event
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.artifactSetFound);
		eventToSend.SetObject(_artifactSetsCompleted);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}

	/**
	 * Marks getting all platinum stars. Useful for mazes that have been completed
	 * before the change that marks mazes as having platinum stars.
     */
	public void getAllPlatinumStars() {
		// Overwrites rather than adds, and sends no event, so listeners are not told of the jump.
		_mazePlatinumStars = 90;
	}
	
	/**
	 * Marks a platinum star being gotten.
 	 */
	public void gotPlatinumStar() {
		_mazePlatinumStars++;
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.gotPlatinum);
		eventToSend.SetObject(_mazePlatinumStars);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
	
	/**
	 * Marksd a weapon being found.
	 */
	public void foundWeapon() {
	    _weaponsFound++;
		
		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.foundWeapon);
		eventToSend.SetObject(_weaponsFound);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}

	/**
	 * Marks accessory being found
	 */
	public void foundArmor() {
		_armorFound++;

		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.foundArmor);
		
		eventToSend.SetObject(_armorFound);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
	}
	
	/**
	 * Marks some gear being upgraded.
	 * @param isWeapon True if it is a weapon. False if it is armor.
     */
     public void upgradeItem(bool isWeapon) {
        // Both counters feed one upgradeItem event that carries no count or item kind.
        if (isWeapon) _weaponsUpgraded++;
		if (!isWeapon) _armorUpgraded++;

		StatEvent eventToSend = StatsTracker.GetInstance().GetNextStatEvent();
		eventToSend.Init(StatEventType.upgradeItem);
		eventToSend.SetSource(this);
		NotifyListeners(eventToSend, true);
		
	}
	
	/**
	 * Marks a combat being won. This method does not actually send
	 * a changed stat event because the combats won and combats lost
	 * stats are used together to calculate the victory ratio (displayed
	 * on the stats page).
	 */
	public void combatWon() {
		// Does not notify listeners; only GetVictoryPercentage reads these counts.
		_combatsWon++;
	}
	
	/**
	 * Marks a combat being lost.
	 */
	public void combatLost() {
		_combatsLost++;
	}
	
	/**
	 * Marks the MetaCharacter's death.
	 */
	public void characterDied() {
		_deaths++;
	}
	
	/**
	 * Sets the progress of a particular city.
	 * @param region Name of the region (in English)
	 * @param progress Progress within the region.
     * @param stars Number of boastings in the city's mazes.
	 */
	public void setRegionProgress(string region, float progress, int stars) {
		// Names must match exactly, including "Mayan" for Maya; any other string is ignored
		// without error.
		if (region == "Egypt") {
			setEgyptProgress(progress,stars);
		}
		if (region == "Europe") {
			setEuropeProgress(progress,stars);
		}
		if (region == "Mayan") {
			setMayaProgress(progress,stars);
		}
		if (region == "Asia") {
			setAsiaProgress(progress,stars);
		}
	}

	/**
	 * Gets the progress of a particular city.
	 * @param region Name of the region (in English)
	 */
	public float getRegionProgress(string region) {
		if (region == "Egypt") {
			return _egyptProgress;
		}
		if (region == "Europe") {
			return _europeProgress;
		}
		if (region == "Mayan") {
			return _mayaProgress;
		}
		if (region == "Asia") {
			return _asiaProgress;
		}
		// Unknown region names read as no progress rather than failing.
		return 0.0f;
	}
	
	/**
	 * Sets the progress of Egypt.
	 * @param progress Progress within the region.
     * @param stars Number of boastings in the city's mazes.
	 */
	public void setEgyptProgress(float progress, int stars) {
		// The value is stored as given; neither the 0 to 1 range nor the 0 to 3 star range is
		// enforced here.
		_egyptProgress = progress;
		_egyptStars = stars;
	}
	/**
	 * Sets the progress of Europe.
	 * @param progress Progress within the region.
     * @param stars Number of boastings in the city's mazes.
	 */
	public void setEuropeProgress(float progress, int stars) {
		_europeProgress = progress;
		_europeStars = stars;
	}
	/**
	 * Sets the progress of Maya.
	 * @param progress Progress within the region.
     * @param stars Number of boastings in the city's mazes.
	 */
	public void setMayaProgress(float progress, int stars) {
		_mayaProgress = progress;
		_mayaStars = stars;
	}
	/**
	 * Sets the progress of Asia
	 * @param progress Progress within the region.
     * @param stars Number of boastings in the city's mazes.
	 */
	public void setAsiaProgress(float progress, int stars) {
		_asiaProgress = progress;
		_asiaStars = stars;
	}
	
	/**
	 * Gets the progress overall.
	 * @return Progress average.
	 */
	public float GetOverallProgress() {
		// Plain average of the four regions, e.g. 1, 0.5, 0 and 0.5 give 0.5.
		return ((_egyptProgress + _europeProgress + _mayaProgress + _asiaProgress) / 4.0f);
	}

	/**
	 * Gets the number of boastings won overall.
	 * @return Number of boastings.
	 */
	public int GetOverallBoastings() {
		return (_egyptStars + _europeStars + _mayaStars + _asiaStars);
	}
	
	/**
	 * Gets the win ratio as a percentage.
	 * @return Percentage of battles won.
	 */
	public int GetVictoryPercentage() {
		// With no combats this is 0/0, giving NaN; the range check below turns that into 0.
		// Example: 3 won, 1 lost gives 75.
		int percent = Mathf.FloorToInt(100.0f * ((float)_combatsWon
			/ (float)(_combatsWon + _combatsLost)));
		if (percent < 0 || percent > 100) percent = 0;
		return percent;
	}
	
	/**
	 * Gets the progress of Egypt.
	 * @return Progress
	 */
	public float GetEgyptProgress() {
		return _egyptProgress;
	}
	/**
	 * Gets the progress of Europe.
	 * @return Progress
	 */
	public float GetEuropeProgress() {
		return _europeProgress;
	}
	/**
	 * Gets the progress of Maya.
	 * @return Progress
	 */
	public float GetMayaProgress() {
		return _mayaProgress;
	}
	/**
	 * Gets the progress of Asia.
	 * @return Progress
	 */
	public float GetAsiaProgress() {
		return _asiaProgress;
	}

	/**
	 * Gets the number of boastings in Egypt.
	 * @return Number of boastings.
	 */
	public float GetEgyptStars() {
		// Stars are whole numbers stored as int but returned as float.
		return _egyptStars;
	}

	/**
	 * Gets the number of boastings in Europe.
	 * @return Number of boastings.
	 */
	public float GetEuropeStars() {
		return _europeStars;
	}

	/**
	 * Gets the number of boastings in Maya.
	 * @return Number of boastings.
	 */
	public float GetMayaStars() {
		return _mayaStars;
	}

	/**
	 * Gets the number of boastings in Asia.
	 * @return Number of boastings.
	 */
	public float GetAsiaStars() {
		return _asiaStars;
	}

}
