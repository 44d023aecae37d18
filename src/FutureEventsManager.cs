/*
 * Fetches a server timestamp and, if the device clock is within 12 hours of it, downloads an XML
 * list of dated events. It keeps the ones dated today or later, grouped by day, and turns today's
 * events into adventurer-log entries and queued notifications. CreateInstance must run before
 * GetInstance returns anything, and Init must run before any list is used. Resuming the app clears
 * pending notifications and repeats the whole chain, with a flag so the first new notification is
 * shown once parsing finishes. IsEventActive and GetActiveEvent answer from today's events only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class FutureEventsManager : MonoBehaviour 
{
	/// <summary>
	/// Endpoint expected to return a date string that DateTime.Parse can read; it is built from the
	/// game's host constant.
	/// </summary>
	public static string TIME_URL = GameManager.PHP_HOST +"LoL/MazecraftEvents.php";
	public static string EVENTS_URL = "http://www.game-events.example/LoL/MazecraftEvents.xml";

	private DateTime _todaysUniversalDate;
	/// <summary>
	/// Set when a downloaded Version differs from the stored one; nothing in this class clears it
	/// after Init.
	/// </summary>
	public bool _newEventsAdded = false;
	/// <summary>
	/// Last seen events version, persisted under the EventsVersion PlayerPrefs key; it is 0 when
	/// nothing has been stored yet.
	/// </summary>
	private float _versionNumber;
	private List<DateEvent> _todaysEvents;
	/// <summary>
	/// Keyed by calendar date with no time part, so lookups must pass date.Date.
	/// </summary>
	private Dictionary< DateTime, DateEventList > _futureEvents;
	/// <summary>
	/// Set only on resume, so that the parse which follows also shows the first queued
	/// notification.
	/// </summary>
	private bool _showNotificationsRightAway;
	
	private static FutureEventsManager _instance = null;
	
	/// <summary>
	/// Loads the prefab, takes its component and runs Init; later calls do nothing.
	/// </summary>
	public static void CreateInstance()
	{
		// Only create a single instance of this manager ever.
		if( _instance == null )
		{	
			GameObject manager = (GameObject)GameObject.Instantiate( AssetLoader.Load( "Managers/FutureEventsManager", typeof( GameObject ) ) );
			_instance = manager.GetComponent< FutureEventsManager >();
			_instance.Init();
		}
	} // CreateInstance()
	
	public static FutureEventsManager GetInstance()
	{
		return _instance;
	} // end GetInstance()	
	
	public void Init()
	{
		_showNotificationsRightAway = false;
		_futureEvents = new Dictionary<DateTime, DateEventList>();
		_todaysEvents = new List<DateEvent>();
		_versionNumber = PlayerPrefs.GetFloat("EventsVersion", 0f);
		_newEventsAdded = false;
		DontDestroyOnLoad(this.gameObject);
	}
	
	/// <summary>
	/// Unity calls this with false when the app returns to the foreground; pausing itself does
	/// nothing here.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			NotificationManager.GetInstance().RemoveAllNotifications();
			_showNotificationsRightAway = true;
			RecheckActiveEvents();
		}
	}

	private System.Collections.IEnumerator CheckTodaysDate()
	{
		WWW www = new WWW( TIME_URL );
		yield return www;

		if( www.error != null )
		{
			Debug.LogWarning("Can't get today's date: " + www.error + ".");
		}
		else
		{	
			// DateTime.Parse throws on text it cannot read, which ends this coroutine before any
			// download starts.
			_todaysUniversalDate = DateTime.Parse( www.text );
		
			// Example: server time 10:00 and device time 21:30 differ by 11.5 hours, so events
			// download; a device time of 23:00 differs by 13 hours and only queues the warning
			// notification.
			TimeSpan timeBetween = (DateTime.Now - _todaysUniversalDate);
			
			if (Mathf.Abs((float)timeBetween.TotalHours) < 12)
			{
				DownloadFutureEvents();
			}
			else
			{
				Notification newNotify = new Notification();
				newNotify._title = "Date/Time out of sync";
				newNotify._message = "Your date is out of sync with the universal time. Future events disabled.";
				NotificationManager.GetInstance().AddNotification(newNotify);
				Debug.Log("There is an issue with the current date. It is too far from the expected.");
			}
		}
	}
	
	System.Collections.IEnumerator LoadEventsFileFromWeb()
	{
		WWW www = new WWW( EVENTS_URL );
		yield return www;
			
		if( www.error != null )
		{
			Debug.Log("Got future events file download error: " + www.error + ".");
		}
		else 
		{
			ParseEventData(www.text);
		}
	}
	
	public void RecheckActiveEvents()
	{
		StartCoroutine(CheckTodaysDate());
	}
	
	private void DownloadFutureEvents()
	{
		// Old days are cleared before downloading, so a failed download leaves no future events,
		// while today's list from the last parse stays.
		_futureEvents.Clear();
		StartCoroutine(LoadEventsFileFromWeb());
	}
	
	private void ParseEventData(string text)
	{
		using ( var reader = XmlReader.Create(new System.IO.StringReader(text)))
		{
			// parse the xml here
			while (reader.Read()) // parse the xml until it reaches the end
			{
				if (reader.NodeType != XmlNodeType.Element) // if it is not a valid xml node, continue
					continue;
				
				if(reader.Name.Equals("Version"))
				{
					string vers = reader["version"]; // "version" must match exactly how it is written in the xml
					// Invariant culture so a decimal point parses the same on every device locale.
					float num = float.Parse(vers, System.Globalization.CultureInfo.InvariantCulture);
					// Exact float comparison: any change in the number, up or down, flags new
					// events.
					if (num != _versionNumber)
					{
						_newEventsAdded = true;
					}
					_versionNumber = num;
					PlayerPrefs.SetFloat("EventsVersion", _versionNumber);
				}
				
				if(reader.Name.Equals("Event")) // if the node's name matches what you specified
				{
					string type = reader["type"];
					string value = reader["value"];
					string value2 = reader["value2"];
					string titleString = reader["title"];
					string text1 = reader["text"];
					string dateTimeDay = reader["date"];
					
					// create the new event
					DateEvent newDateEvent = ScriptableObject.CreateInstance<DateEvent>();
					// Attributes missing from the element come through as null strings.
					newDateEvent.InitializeEvent(ParseEventType(type), value, value2, titleString, text1);
					newDateEvent.MarkRecord(-1, DateTime.Parse(dateTimeDay));
					
					// check if the event is on or after today
					if (newDateEvent.GetDateOnly() >= DateTime.Today)
					{
						// put it into the dictionary if it does and create the event system if needed
						if (!_futureEvents.ContainsKey(newDateEvent.GetDateOnly()))
						{
							// The first event kept for a day creates that day's list.
							DateEventList tempList = ScriptableObject.CreateInstance<DateEventList>();
							tempList.Init();
							_futureEvents.Add(newDateEvent.GetDateOnly(), tempList);
						}

						// add the event to the day's future events
						DateEventList dayList = _futureEvents[newDateEvent.GetDateOnly()]; // add to the event list
						dayList.AddEvent(newDateEvent);
					}
				}
			}
		}
		// Runs after every parse, even when the file held no events for today.
		AddTodaysFutureEvents();
	}

	public void AddTodaysFutureEvents()
	{
		_todaysEvents.Clear();
		// Replaced by a fresh copy of today's events, which is an empty list when today has none.
		_todaysEvents = GetFutureEventListForDate(DateTime.Today);
		// Takes up to two events from days strictly after today, in the order the day keys are
		// enumerated.
		List<DateEvent> upcomingEvents = GetNumberFutureEventsPass(DateTime.Today, 2);
		if( _todaysEvents.Count > 0 )
		{
			// Each of today's events gets its own log entry and notification, and every
			// notification repeats the same upcoming list. Example: two events today and one
			// tomorrow give two notifications, each with the header line plus one line for
			// tomorrow.
			foreach(DateEvent dateEvent in _todaysEvents)
			{
				AdventurersLogManager.GetInstance().AddEvent(dateEvent);
				
				// setup the notification
				Notification newNotify = new Notification();
				newNotify._title = dateEvent.GetTitleString();
				newNotify._message = dateEvent.GetDescriptionString();
				newNotify._subMessages= new List<string>();
				newNotify._subMessages.Add("Upcoming Events");
				
				foreach (DateEvent upEvent in upcomingEvents)
				{
					newNotify._subMessages.Add(upEvent.GetDateOnly().ToShortDateString() + " - " + upEvent.GetTitleString());
				}
				
				NotificationManager.GetInstance().AddNotification(newNotify);
			}
		}
		// On a first start this stays false, so the queued notifications wait for another caller
		// to show them.
		if (_showNotificationsRightAway)
		{
			_showNotificationsRightAway = false;
			NotificationManager.GetInstance().ShowNextNotification();
		}
	}

	public bool DateHasFutureEvent( DateTime date )
	{
		return _futureEvents.ContainsKey( date.Date ); // remove the time effect	
	}

	/// <summary>
	/// Walks day keys later than the given date and collects their events, stopping as soon as
	/// numEvents have been taken.
	/// </summary>
	public List< DateEvent > GetNumberFutureEventsPass( DateTime date, int numEvents)
	{
		List<DateEvent> result = new List<DateEvent>();
		int counter = numEvents;
		foreach( DateTime day in _futureEvents.Keys )
		{
			if (day > date)
			{
				DateEventList dayList = _futureEvents[day];
				List< DateEvent > events = dayList.GetEvents();
				foreach( DateEvent eventTemp in events )
				{
					result.Add( eventTemp );
					counter--;
					if (counter <= 0)
					{
						return result;
					}
				}
			}
		}
		
		return result;
	}

	public List< DateEvent > GetFutureEventListForDate( DateTime date )
	{
		List< DateEvent > result = new List< DateEvent >();

		if( !DateHasFutureEvent( date ) )
		{
			return result;
		}

		DateEventList dayList = _futureEvents[date.Date];
		foreach( DateEvent eventTemp in dayList.GetEvents() )
		{
			result.Add( eventTemp );
		}

		return result;	
	}

	/// <summary>
	/// Case-sensitive exact match; any other string becomes None.
	/// </summary>
	private DateEventType ParseEventType( string eventType )
	{
		if( eventType.Equals( "FutureDoubleXPDay" ) )
		{
			return DateEventType.FutureDoubleXPDay;
		}
		else if( eventType.Equals( "FutureDoubleGoldDay" ) )
		{
			return DateEventType.FutureDoubleGoldDay;
		}
		else if( eventType.Equals( "FutureDoubleFriendsDay" ) )
		{
			return DateEventType.FutureDoubleFriendsDay;
		}
		else if( eventType.Equals( "FutureInviteBonusDay" ) )
		{
			return DateEventType.FutureInviteBonusDay;	
		}
		else if( eventType.Equals( "FindersKeepersDay" ) )
		{
			return DateEventType.FindersKeepersDay;
		}
		else if( eventType.Equals( "AllItemsSaleDay" ) )
		{
			return DateEventType.AllItemsSaleDay;
		}
		else if( eventType.Equals( "UpgradeSaleDay" ) )
		{
			return DateEventType.UpgradeSaleDay;
		}
		else if( eventType.Equals( "CategorySaleDay" ) )
		{
			return DateEventType.CategorySaleDay;
		}
		else if( eventType.Equals( "SleepyEnemyDay" ) )
		{
			return DateEventType.SleepyEnemyDay;
		}
		else if( eventType.Equals( "ConsumableSaleDay" ) )
		{
			return DateEventType.ConsumableSaleDay;
		}
		
		return DateEventType.None;		
	} // end ParseEventType()
	
	/// <summary>
	/// Only today's events count, so this stays false until a download has been parsed.
	/// </summary>
	public bool IsEventActive ( DateEventType eventType )
	{		
		foreach( DateEvent itr in _todaysEvents )
		{
			if (itr.GetEventType() == eventType)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first of today's events with this type, or null.
	/// </summary>
	public DateEvent GetActiveEvent ( DateEventType eventType )
	{
		foreach( DateEvent itr in _todaysEvents )
		{
			if (itr.GetEventType() == eventType)
				return itr;
		}
		return null;
	}
}
