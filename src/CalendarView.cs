/*
 * Builds a month calendar screen: a fixed six-by-seven grid of day buttons, where each cell pairs
 * a button with a number label, a played icon and a future-event icon, plus arrows and a month
 * title. InitializeElement creates every grid element once and hides the buttons and labels.
 * InitializeByDate then repaints those same 42 slots for a chosen month, asking the future events
 * and adventurer's log managers which dates to enable. Arrow clicks and horizontal swipes step the
 * month by calling InitializeByDate again. Clicking an enabled day either switches the calendar
 * panel to the log view or opens a notification panel, which blocks other UI events until it is
 * clicked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("UI/Calendar View")]
public class CalendarView : UIContainer, IGestureHandler, IUIHandler 
{
	/// <summary>
	/// The month being shown. Only its year and month are used when the grid is rebuilt, and the
	/// arrows and swipes step it with AddMonths.
	/// </summary>
	private DateTime _currentDate;
	private UITextElement _dateText;
	
	/// <summary>
	/// These four lists are parallel and indexed alike: slot = row * 7 + (column - 1), from 0 to
	/// 41, filled row by row from the top left. So slot k in each list belongs to the same grid
	/// cell.
	/// </summary>
	private List<ButtonUIElement> _dayButtons;
	private List<UITextElement> _dayLabels;
	private List<UI3DIcon> _playedIcons;
	private List<UI3DIcon> _futureIcons;
	/// <summary>
	/// A single highlight, moved onto today's cell whenever the shown month contains today.
	/// </summary>
	private UI3DIcon _todaysHighlight;
	
	private ButtonUIElement _leftArrorw;
	private ButtonUIElement _rightArrow;
	
	/// <summary>
	/// Instantiates the prefab and calls Initialize on its CalendarView before returning it. A
	/// month still has to be loaded with InitializeByDate before any day is shown.
	/// </summary>
	public static CalendarView CreateCalendarView()
	{
		GameObject newCalendarView = (GameObject)Instantiate(AssetLoader.Load("UI/CalendarView", typeof(GameObject)));
		
		CalendarView component = newCalendarView.GetComponent<CalendarView>();
		component.Initialize();
		return component;
	}
	
	protected override void InitializeElement()
	{
		//Initialize arrows
		_leftArrorw = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowLeft", "UITextures/LandmarkPanel/PanelArrowLeftPush", null);
		_leftArrorw.SetPixelDimensions(128,128);
		// The arrows sit at 12% and 88% of screen width, level with the middle of the grid. The
		// custom collision boundary gives each one a 0.1 by 0.1 relative hit area.
		_leftArrorw.SetRelativeScreenPosition(new Vector2(0.12f, 0.475f),0.05f);
		_leftArrorw.AddListener(this);
		_leftArrorw.SetCustomRelativeCollisionBoundary(new Vector2(0.1f, 0.1f), true);
		_leftArrorw.transform.parent = this.transform;

		_rightArrow =  ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowRight", "UITextures/LandmarkPanel/PanelArrowRightPush", null);
		_rightArrow.SetPixelDimensions(128,128);
		_rightArrow.SetRelativeScreenPosition(new Vector2(0.88f, 0.475f),0.05f);
		_rightArrow.AddListener(this);
		_rightArrow.SetCustomRelativeCollisionBoundary(new Vector2(0.1f, 0.1f), true);
		_rightArrow.transform.parent = this.transform;
		
		// Both arrows pulse with the same growth settings.
		GrowIconEffect rightGrow = _rightArrow.gameObject.AddComponent<GrowIconEffect>();
		GrowIconEffect leftGrow = _leftArrorw.gameObject.AddComponent<GrowIconEffect>();
		
		rightGrow._growRate = 0.5f;
		rightGrow._maxSize = 0.3f;
		leftGrow._growRate = 0.5f;
		leftGrow._maxSize = 0.3f;

		//Initialize Background Container
		UI3DIcon backgroundIcon = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/Calendar_Background");
		backgroundIcon.SetToFullScreen(1f, true, false);
		backgroundIcon.SetCanBeHit(false);
		
		// Starts empty; InitializeByDate fills in the month title.
		_dateText = UITextElement.CreateText(string.Empty, "GRF", 62);
		_dateText.SetColor(Color.black);
		_dateText.SetRelativeScreenPosition(new Vector2(0.5f, 0.835f), 0.5f);
		
		//Initialize Date Meta-Data
		_dayButtons = new List<ButtonUIElement>();
		_dayLabels = new List<UITextElement>();
		_playedIcons = new List<UI3DIcon>();
		_futureIcons = new List<UI3DIcon>();
		// The highlight is 256 by 128 pixels, larger than the 125 by 75 day button it frames, and
		// it cannot be hit.
		_todaysHighlight = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/button_1_highlight");
		_todaysHighlight.SetPixelDimensions(256,128);
		_todaysHighlight.SetCanBeHit(false);

		//ADD OBJECTS TO THIS CONTAINER
		_dateText.gameObject.transform.parent = this.transform;
		backgroundIcon.gameObject.transform.parent = this.transform;
		_todaysHighlight.gameObject.transform.parent = this.transform;
		
		//Populate buttons
		string[] names = {"Sunday","Monday","Tuesday","Wednesday","Thursday","Friday","Saturday"};
		// Weekday headers run from Sunday to Saturday, one tenth of the screen apart starting at x
		// 0.2. This matches the Sunday-first offset used in InitializeByDate.
		for(int i = 1; i <= 7; i++)
		{
			UITextElement tempText = UITextElement.CreateText(names[i-1], "GRF", 28, -1);
			tempText.SetColor(Color.black);
			tempText.SetRelativeScreenPosition(new Vector2(0.2f + (0.1f)*(i-1), 0.78f), 0.5f);
			tempText.transform.parent = this.transform;
			
		}
		// Six rows of seven cover any month. The worst case is a 31-day month starting on
		// Saturday, which needs offset 6 plus 31 slots and ends at slot 36.
		for(int i = 0; i < 6; i++)
		{
			for(int j = 1; j <= 7; j++)
			{
				ButtonUIElement tempButton = ButtonUIElement.CreateButton("UITextures/CalendarPanel/button_1_up_calendar","UITextures/CalendarPanel/button_1_down_calendar", "UITextures/CalendarPanel/button_1_disabled");
				tempButton.AddListener(this);
				// Cell centre is x = 0.207 + 0.098 * (j - 1) and y = 0.71 - 0.097 * i. For
				// example, the Saturday cell of the bottom row (j = 7, i = 5) sits at about
				// (0.795, 0.225).
				tempButton.SetRelativeScreenPosition(new Vector2(0.207f + (0.098f)*(j-1), 0.71f - (0.097f)*i), 1f);
				tempButton.SetPixelDimensions(125,75);
				tempButton.transform.parent = this.transform;
				
				UI3DIcon tempIcon = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/button_1_played");
				tempIcon.SetPixelDimensions(64,64);
				tempIcon.SetCanBeHit(false);
				tempIcon.transform.parent = this.transform;
				tempIcon.SetRelativeScreenPosition(new Vector2(0.207f + (0.098f)*(j-1), 0.71f - (0.097f)*i), 0.5f);
				
				UI3DIcon tempFuture = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/future_event");
				tempFuture.SetPixelDimensions(124,64);
				tempFuture.SetCanBeHit(false);
				tempFuture.transform.parent = this.transform;
				// The future-event marker and the day-number label share one spot, offset from the
				// cell centre by 0.029 to the left and 0.009 upward.
				tempFuture.SetRelativeScreenPosition(new Vector2(0.178f + (0.098f)*(j-1), 0.719f - (0.097f)*i), 0.5f);
				
				UITextElement label = UITextElement.CreateText(string.Empty, "GRF", 34, -1);
				label.SetRelativeScreenPosition(new Vector2(0.178f + (0.098f)*(j-1), 0.719f - (0.097f)*i), 0.5f);
				label.transform.parent = this.transform;
				label.SetColor(Color.black);
				
				// Buttons and labels start hidden and unshowable, and stay that way until a month
				// is loaded.
				tempButton.SetCanBeShown(false);
				tempButton.Hide();
				
				label.SetCanBeShown(false);
				label.Hide();
				
				_dayLabels.Add(label);
				
				_dayButtons.Add(tempButton);
				
				_playedIcons.Add(tempIcon);
				
				_futureIcons.Add(tempFuture);
			}
		}
		
		// Swipe listening starts here; DoShow and DoHide later add and remove the listener again.
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
	}
	
	public override void DoDestroy()
	{
		// Exists is checked first, so destruction never calls GetInstance when no gesture manager
		// is present.
		if (GestureManager.Exists())
		{
			GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
		}
		base.DoDestroy();
	}
	
	protected override void DoShow()
	{
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
	}
	
	protected override void DoHide()
	{
		GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
	}
	
	/// <summary>
	/// Repaints the grid for the month that contains date. Any open notification panel is destroyed
	/// first; otherwise _previewer would stay set and keep HandleUIEvent refusing input.
	/// </summary>
	public void InitializeByDate(DateTime date)
	{
		//Drop the previewer panel
		if (_previewer != null)
		{
			_previewer.DestroyElement();
		}
		_previewer= null;
		
		_currentDate = date;
		
		//Set Title
		_dateText.SetText(_currentDate.ToString("y"));
		
		DateTime firstDay = new DateTime(_currentDate.Year, _currentDate.Month, 1);
		int offset = 0;
		
		// The offset is the number of blank leading cells, counted from Sunday. A month starting
		// on Wednesday gets offset 3, so day 1 lands in slot 3 of the top row.
		switch (firstDay.DayOfWeek)
		{
			case DayOfWeek.Sunday:
				offset = 0;
				break;
			case DayOfWeek.Monday:
				offset = 1;
				break;
			case DayOfWeek.Tuesday:
				offset = 2;
				break;
			case DayOfWeek.Wednesday:
				offset = 3;
				break;
			case DayOfWeek.Thursday:
				offset = 4;
				break;
			case DayOfWeek.Friday:
				offset = 5;
				break;
			case DayOfWeek.Saturday:
				offset = 6;
				break;
				
		}
		
		// Made showable before the loop so that Show takes effect if today is found. If today is
		// not in this month, it is hidden again after the loops.
		_todaysHighlight.SetCanBeShown(true);
		bool foundToday = false;
		int numDaysThisMonth = DateTime.DaysInMonth(_currentDate.Year, _currentDate.Month);
		// Day i uses slot offset + i - 1. With offset 3 and 31 days, the days fill slots 3 to 33.
		for(int i = 1; i <= numDaysThisMonth; i ++)
		{
			UI3DIcon played = _playedIcons[offset + i -1];
			UI3DIcon future = _futureIcons[offset + i - 1];
			ButtonUIElement day = _dayButtons[offset + i - 1];
			UITextElement label = _dayLabels[offset + i - 1];
			
			DateTime thisDate = new DateTime(_currentDate.Year, _currentDate.Month, i);
			
			// The button carries its date, so HandleUIEvent can read it back from the event's
			// object when the button is clicked.
			day.SetDataToPassAlong(thisDate);
			day.AddListener(this);
			
			// Today is matched by calendar date only, so the time of day does not matter.
			if (thisDate.Date == DateTime.Today.Date )
			{
				_todaysHighlight.SetRelativeScreenPosition(day.GetRelativeScreenPosition(), 0.75f);
				foundToday = true;
				_todaysHighlight.Show();
				
			}
			
			
			bool futureEvent = FutureEventsManager.GetInstance().DateHasFutureEvent(thisDate);
			bool advLogEvent = AdventurersLogManager.GetInstance().DateHasEvent(thisDate);
			
			if (futureEvent)
			{
				future.SetCanBeShown(true);
				future.Show();
			}
			else
			{
				future.SetCanBeShown(false);
				future.Hide();
			}
			
			if (advLogEvent)
			{
				played.SetCanBeShown(true);
				played.Show();
			}
			else
			{
				played.SetCanBeShown(false);
				played.Hide();
			}
			
			// A day button is enabled and shown only when either manager reports something for
			// that date. The label below is shown regardless, so days without events still display
			// their number.
			if (futureEvent || advLogEvent)
			{
				
				day.SetButtonEnabled(true);
				day.SetCanBeShown(true);
				day.Show();
				
				
			}
			else//no event
			{
				day.SetButtonEnabled(false);
				day.SetCanBeShown(false);
				day.Hide();
			}
			
			label.SetText("" + i);
			label.SetCanBeShown(true);
			label.Show();

		}
		
		// Leading cells before day 1 show a disabled, empty button so the grid keeps its shape.
		// Their label and both icons are hidden.
		for (int i = 0; i < offset; i ++)
		{
			ButtonUIElement day = _dayButtons[i];
			UITextElement label = _dayLabels[i];
			UI3DIcon played = _playedIcons[i];
			UI3DIcon future = _futureIcons[i];

			day.SetCanBeShown(true);
			day.SetButtonEnabled(false);
			day.Show();
			
			label.SetCanBeShown(false);
			label.Hide();
			
			played.SetCanBeShown(false);
			played.Hide();
			
			future.SetCanBeShown(false);
			future.Hide();
		}
		
		// Trailing cells run from slot offset + days up to 41 and are treated the same way. In the
		// example above, that is slots 34 to 41.
		for (int i = offset + numDaysThisMonth; i < 42; i++)
		{
			ButtonUIElement day = _dayButtons[i];
			UITextElement label = _dayLabels[i];
			UI3DIcon played = _playedIcons[i];
			UI3DIcon future = _futureIcons[i];
			
			day.SetCanBeShown(true);
			day.SetButtonEnabled(false);
			day.Show();
			
			label.SetCanBeShown(false);
			label.Hide();
			
			played.SetCanBeShown(false);
			played.Hide();
			
			future.SetCanBeShown(false);
			future.Hide();
		}
		
		if (foundToday == false)//If today isnt in the visible month, hide the highlight
		{
			_todaysHighlight.SetCanBeShown(false);
			_todaysHighlight.Hide();
		}
		
		
	}
	
	public void Init()
	{
	}
	
	//==========
	//UI Events	
	//==========
	
	private NotificationPanel _previewer;
	
	/// <summary>
	/// A left swipe moves forward one month and a right swipe moves back one. Other gesture types
	/// return false.
	/// </summary>
	public bool HandleGestureEvent (GestureEvent e)
	{
		switch (e.GetEventType()) {
		case GestureEventType.SwipeLeft:
			InitializeByDate(_currentDate.AddMonths(1));
			return true;

		case GestureEventType.SwipeRight:
			InitializeByDate(_currentDate.AddMonths(-1));
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// While a notification panel is open, every event is refused except a click from that panel.
	/// That click only clears _previewer, so the grid responds again.
	/// </summary>
	public bool HandleUIEvent (UIEvent e)
	{
		
		//Panel is showing, block all events until its closed
		if (_previewer != null)
		{
			if (e.GetSource() == _previewer && e.GetEventType() == UIEventType.ButtonClicked)
			{
				_previewer = null;
				return true;
			}
			
			return false;
			
		}
		switch (e.GetEventType())
		{
			// After a tutorial finishes, the home panel is reopened on the calendar pane. This
			// path still ends in return false.
			case UIEventType.TutorialDone:
				HomePanel.GetInstance().openWithPane(CalendarPanel.GetInstance());
				break;
			
			case UIEventType.ButtonClicked:
				if (e.GetSource() == _leftArrorw)
				{
					InitializeByDate(_currentDate.AddMonths(-1));
				}
				else if (e.GetSource() == _rightArrow)
				{
					InitializeByDate(_currentDate.AddMonths(1));
				}
				else if (e.GetObject().GetType() == typeof(String))//Tutorial
				{
					// Buttons carrying a string are treated as tutorial triggers. Only when
					// StartTutorial returns a tutorial is the calendar panel hidden and this view
					// registered as its listener.
					Tutorial tutorial_attempt = TutorialSystem.GetInstance().StartTutorial((String)e.GetObject(), true);
					if (tutorial_attempt != null)
					{
						CalendarPanel.GetInstance().Hide();
						tutorial_attempt.AddListener(this);
					}
				}
				
				else
				{	
					// Any other button reaching this point is a day button, and its passed data is
					// its DateTime.
					DateTime date = (DateTime)e.GetObject();
					
					//Advlog event!
					if (AdventurersLogManager.GetInstance().DateHasEvent(date))
					{
						// A date with an adventurer's log entry switches to the log view, even if
						// it also has future events.
						CalendarPanel.GetInstance().SwitchViews(CurrentCalendarView.AdvLog, date);
					}
					else//New Notifications available
					{
						
						// Otherwise a notification panel shows the first future event's title, the
						// long date and the event descriptions in time order. The panel then
						// becomes the blocker checked at the top of this method.
						_previewer = NotificationPanel.CreateNotificationPanel();
						
						List<string> desc = BuildEventStrings(date);
						List<DateEvent> futureEvents = FutureEventsManager.GetInstance().GetFutureEventListForDate(date);
						_previewer.InitializeWithData(futureEvents[0].GetTitleString(), date.ToLongDateString(), desc);
						
						_previewer.transform.parent = this.transform;
						_previewer.Show();
						_previewer.AddListener(this);
					}
					
				}
				
				return true;
				
		}
		
		return false;
	}
	
	/// <summary>
	/// Sorts the manager's future event list for the date with DateEvent's sorter, then collects
	/// each event's description in that order. A date with no events yields an empty list.
	/// </summary>
	private List<string> BuildEventStrings( DateTime datePassed)
	{
		List<DateEvent> events = FutureEventsManager.GetInstance().GetFutureEventListForDate(datePassed);
		
		//First, sort them by time occuring.
		DateEvent.DateEventSorter sorter = new DateEvent.DateEventSorter();
		events.Sort(sorter);
		
		List<string> toReturn = new List<string>();
		foreach (DateEvent thisEvent in events)
		{
			toReturn.Add(thisEvent.GetDescriptionString());
		}
		
		return toReturn;
	}
}
