/*
 * Keeps the adventurer's log as a map from each day to a DateEventList, filled from character and
 * stat notifications and read back by page or by date. AddEvent gives each new event a record ID,
 * which is the running count of text lines logged so far. The first event of a new day also adds a
 * date heading. Events restored from storage go through AddPreviouslyLoggedEvent, which keeps
 * their saved IDs and moves the counter forward. DateEvent turns these IDs into page numbers using
 * the two constants declared here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdventurersLogManager : MonoBehaviour, ICharacterHandler, IStatsHandler {

	/// <summary>
	/// Acts as lines per page, because record IDs count lines: page N covers record IDs 12*(N-1)
	/// through 12*N-1.
	/// </summary>
	public const int EVENTS_PER_PAGE = 12;
	/// <summary>
	/// Line width passed to CalculateTextLines whenever a title is measured to advance or check
	/// record IDs.
	/// </summary>
	public const int MAX_CHARS_PER_LINE = 29;
	
	/// <summary>
	/// Keys are midnight dates (DateTime.Today or GetDateOnly), so every lookup by a caller's date
	/// strips the time with .Date first.
	/// </summary>
	private Dictionary<DateTime, DateEventList> _logEvents; //each day has a number of events associated with it.
	/// <summary>
	/// Next free line offset: a new record takes this value, and the counter then advances by its
	/// title's line count.
	/// </summary>
	private int _recordID;
	
	private static AdventurersLogManager _instance;
	
	/// <summary>
	/// Instantiates the manager prefab only while no instance is held, so later calls do nothing.
	/// Unity runs Awake inside Instantiate for an active prefab, so _instance is still null while
	/// Awake runs.
	/// </summary>
	public static void CreateInstance() {
		if (_instance == null) {
			GameObject go =(GameObject) Instantiate(AssetLoader.Load("Managers/AdventurersLogManager", typeof(GameObject)));
			_instance = go.GetComponent<AdventurersLogManager>();
		}
	}
	
	public static AdventurersLogManager GetInstance() {
		// Returns null until CreateInstance has run.
		return _instance	;
	}
	
	public void Awake() {
		// The counter and dictionary are set before the listeners are registered and the loader
		// runs, since AddEvent and AddPreviouslyLoggedEvent read both.
		_recordID = 0;
		_logEvents = new Dictionary<DateTime, DateEventList>();
		
		//Add in Listeners
		GameManager.GetCurrentPlayer().AddListenerPersistent(this);
		StatsTracker.GetInstance().AddListenerPersistent(this);
		
		//Let the manager persist between scenes
		DontDestroyOnLoad(gameObject);
		
		//Load events into log
		AdvLogLoader loader = ScriptableObject.CreateInstance<AdvLogLoader>();
		loader.LoadObject(gameObject);
	}
	
	public void Init() {
	
	}
	
	/// <summary>
	/// Copies every day's events into one new list. The event objects themselves are shared, and
	/// the days follow Dictionary enumeration order, which is unspecified.
	/// </summary>
	public List<DateEvent> GetAllEvents() {
		List<DateEvent> totalEventList = new List<DateEvent>();
		foreach(DateEventList list in _logEvents.Values) {
			totalEventList.AddRange(list.GetEvents());
		}
		return totalEventList;
	}
	
	/// <summary>
	/// Acts only on dungeonsCompletedChanged and returns false in every case.
	/// </summary>
	public bool HandleStatEvent(StatEvent e) {
		StatEventType type = e.GetEventType();
		switch(type) {
		case StatEventType.dungeonsCompletedChanged:
			// The source carries the region name and the object a flag that says whether a
			// landmark was finished.
			string regionName = (string)e.GetSource();
			bool landmarkBeat = (bool)e.GetObject();
			//Beat a region boss! add regardless of other events
			if (e.GetTarget().Equals("Egypt_05_06")) {
				DateEvent egyptEvent = ScriptableObject.CreateInstance<DateEvent>();
				egyptEvent.InitializeEvent(DateEventType.BossBeatForRegion, "Egypt", "", "Dragon Boss in Egypt Beat", "Egypt");
				AddEvent(egyptEvent);
			} else if(e.GetTarget().Equals("Medieval_05_05")) {
				DateEvent europeEvent = ScriptableObject.CreateInstance<DateEvent>();
				europeEvent.InitializeEvent(DateEventType.BossBeatForRegion, "Europe", "", "Dragon Boss in Europe Beat", "Europe");
				AddEvent(europeEvent);
			} else if(e.GetTarget().Equals("Mayan_06_05")) {
				DateEvent mayaEvent = ScriptableObject.CreateInstance<DateEvent>();
				mayaEvent.InitializeEvent(DateEventType.BossBeatForRegion, "Maya", "", "Dragon Boss in Maya Beat", "Maya");
				AddEvent(mayaEvent);
			} else if(e.GetTarget().Equals("Asian_06_05")) {
				DateEvent asiaEvent = ScriptableObject.CreateInstance<DateEvent>();
				asiaEvent.InitializeEvent(DateEventType.BossBeatForRegion, "Asia", "", "Dragon Boss in Asia Beat", "Asia");
				AddEvent(asiaEvent);
			}
			// This is checked separately from the boss targets above, so one completion can log
			// both a boss event and a landmark event.
			if(landmarkBeat) {
				DateEvent landmarkEvent = ScriptableObject.CreateInstance<DateEvent>();
				landmarkEvent.InitializeEvent(DateEventType.LandmarkCompleted, "" + regionName, "", "Landmark Finished", regionName);
				AddEvent(landmarkEvent);
			}
			return false;
		}
		//Not mine to handle
		return false;
	}
	
	/// <summary>
	/// Turns four kinds of character event into log entries. Any other kind is ignored, and the
	/// result is false every time.
	/// </summary>
	public bool HandleCharacterEvent(CharacterEvent e) {
		CharacterEventType type = e.GetEventType();
		switch (type) {
		case CharacterEventType.LevelChangedByXP :
			int level = (int) e.GetObject();
			DateEvent levelEvent = ScriptableObject.CreateInstance<DateEvent>();
			// The level goes into the event's value, which GetTitleString shows as "Reached level
			// N".
			levelEvent.InitializeEvent(DateEventType.PlayerLevelChanged, "" + level, "", "Level Up", "");
			AddEvent(levelEvent);
			break;
		case CharacterEventType.ItemQtyChanged :
			// The object carries the item type as an int, which is cast to ItemType.
			ItemType it = (ItemType)((int) e.GetObject());
			if (it == ItemType.Gold ) {
				// TotalGoldEarned is consolidatable, so after the first gold event of a day, each
				// later one is added onto that entry's value through IncrementValue instead of
				// becoming a new line.
				int gold = (int) e.GetTarget();
				DateEvent goldEvent = ScriptableObject.CreateInstance<DateEvent>();
				goldEvent.InitializeEvent(DateEventType.TotalGoldEarned, "" + gold, "", "Gold", "");
				AddEvent(goldEvent);
			}
			break;
		case CharacterEventType.BargainEnemyWithFriend :
			CharacterData character = (CharacterData)e.GetTarget();
			SocialUser friend = (SocialUser) e.GetObject();
			DateEvent bargainEvent = ScriptableObject.CreateInstance<DateEvent>();
			// Uses value "0" and an empty title. The randomly picked bargain sentence goes into
			// the text, which GetTitleString returns for this type.
			bargainEvent.InitializeEvent(DateEventType.EnemyBargainedWithFriend, "0", "", "", GetBargainText(friend.GetName(), character._characterName));
			AddEvent(bargainEvent);
			break;
		case CharacterEventType.ResurrectWithFriend :
			SocialUser friend2 = (SocialUser)e.GetObject();
			DateEvent raiseEvent = ScriptableObject.CreateInstance<DateEvent>();
			raiseEvent.InitializeEvent(DateEventType.ResurrectWithFriend, "0", "", "", GetResurrentText(friend2.GetName()));
			AddEvent(raiseEvent);
			break;
		}

		//None are mine to Handle
		return false;
	}
	
	/// <summary>
	/// On the first call of a day, the new list is stored before AddTodaysHeading runs. The heading
	/// call re-enters AddEvent, finds the key already present, and so is logged ahead of the
	/// triggering event instead of recursing again.
	/// </summary>
	public void AddEvent(DateEvent dateEvent) {
		if (!_logEvents.ContainsKey(DateTime.Today)) {
			DateEventList eventList = ScriptableObject.CreateInstance<DateEventList>();
			eventList.Init();
			_logEvents.Add(DateTime.Today, eventList);
			AddTodaysHeading();
		}
		
		DateEventList todaysList = _logEvents[DateTime.Today];
		if (todaysList.AddEvent(dateEvent)) {
			//only need to bother marking record if it is new
			dateEvent.MarkRecord(_recordID, DateTime.Now);
			// Example: with the counter at 10 and a title that CalculateTextLines measures as 3
			// lines, this event gets ID 10 and the next new record gets 13.
			_recordID = _recordID + UITextElement.CalculateTextLines(MAX_CHARS_PER_LINE, dateEvent.GetTitleString());
		}
	}
	
	//Used when loading events in. 
	public void AddPreviouslyLoggedEvent(DateEvent finalEvent) {
		//add to correct day
		if (!_logEvents.ContainsKey(finalEvent.GetDateOnly())) {
			// The day is keyed by the event's own stored date, not today, and no heading is
			// inserted here.
			DateEventList eventList = ScriptableObject.CreateInstance<DateEventList>();
			eventList.Init();
			_logEvents.Add(finalEvent.GetDateOnly(), eventList);
		}
		
		//Make sure we don't record the same ID twice
		if (finalEvent.GetRecordID() >= _recordID) {
			// Only an ID at or beyond the counter moves it, to the line just after that event, so
			// later new records start past it.
			_recordID = finalEvent.GetRecordID() + UITextElement.CalculateTextLines(MAX_CHARS_PER_LINE, finalEvent.GetTitleString());
		}
		
		DateEventList todaysList = _logEvents[finalEvent.GetDateOnly()];
		// The return value is ignored and MarkRecord is not called, so the saved ID and date are
		// kept. A consolidatable event whose type was already loaded for that day is merged into
		// the earlier entry.
		todaysList.AddEvent(finalEvent);
	}
	
	public void AddTodaysHeading() {
		DateEvent dateEvent = ScriptableObject.CreateInstance<DateEvent>();
		// A DateLog event with no text. Its heading string is built later from its record ID and
		// date.
		dateEvent.InitializeEvent(DateEventType.DateLog, "0", "", "", "");
		AddEvent(dateEvent); //Automatically calculates record id
	}
	
	public bool DateHasEvent(DateTime date) {
		// .Date drops the time of day to match the midnight keys.
		return _logEvents.ContainsKey(date.Date);
	}
	
	public List<DateEvent> GetEventsByPage(int page) {
		List<DateEvent> eventsByPage = new List<DateEvent>();
		foreach(DateEventList list in _logEvents.Values) {
			eventsByPage.AddRange(list.GetEventsByPage(page));
		}
		return eventsByPage;
	}
	
	/// <summary>
	/// Returns -1 when the day has no list or an empty one. Otherwise it returns the start page of
	/// the day's first event, which for a day begun through AddEvent is its heading.
	/// </summary>
	public int GetFirstPageForDate(DateTime date) {
		if (!_logEvents.ContainsKey(date.Date) ) {
			return -1;
		} 
		DateEventList eventList = _logEvents[date.Date];
		if (eventList.GetEvents().Count > 0) {
			return eventList.GetEvents()[0].GetRecordStartPage();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Returns null for a day with no entries. Otherwise it returns the stored list itself, so
	/// changes a caller makes show up in the log.
	/// </summary>
	public DateEventList GetEventListForDate(DateTime date) {
		if( !_logEvents.ContainsKey(date.Date) ) {
			return null;
		}
		return _logEvents[date.Date];
	}
	
	private string GetResurrentText(string friendName) {
		// Unity's integer Random.Range excludes its upper bound, so each of the three sentences is
		// picked with equal odds.
		switch(UnityEngine.Random.Range(0,3)) {
		case 0:
			return friendName + " took one for the team and saved you from almost certain death.";
		case 1:
			return "Just when things looked darkest " + friendName + " swooped in and saved your sorry hide.";
		default:
			return "Your friend, " + friendName + " once again saved you from the clammy grips of unpleasant demise.";
		}
	}
	
	/// <summary>
	/// Picks one of three sentences the same way. enemyName is the character's _characterName taken
	/// from the bargain event.
	/// </summary>
	private string GetBargainText(string friendName, string enemyName) {
		switch(UnityEngine.Random.Range(0,3)) {
		case 0:
			return friendName + " bravely fought a " + enemyName + " so the rest of the party could get away.";
		case 1:
			return "A " + enemyName + " attacked you, but " + friendName + " bravely fought it off.";
		default:
			return "You were being chased by a " + enemyName + ", but " + friendName + " stood their ground and shouted \"You Shall Not Pass!\"";
		}
	}

}
