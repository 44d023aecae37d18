/*
 * Shows the adventurer's log as a full-screen two-page spread, with odd pages on the left and even
 * pages on the right. CreateAdvLogPanel instantiates the prefab and calls the inherited
 * Initialize. InitializeElement builds the fixed background, title and arrow buttons, and
 * subscribes to swipe gestures. InitializeByDate or InitializeByPage then fill a replaceable
 * _pages container through SetupPage. Arrow clicks and swipes step two pages at a time, and
 * DoDestroy unsubscribes from gestures before the base teardown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("UI/Adv Log Panel")]
public class AdvLogPanel : UIContainer, IGestureHandler, IUIHandler 
{
	DateTime _currentDate;
	/// <summary>
	/// The page last passed to InitializeByPage after clamping. It may be either page of the spread
	/// on screen, since moves add or subtract two.
	/// </summary>
	int _currentPage;
	/// <summary>
	/// Holds every element of the current spread, so a page change discards it in one
	/// DestroyElement call while the background, title and arrows stay.
	/// </summary>
	UIContainer _pages;
	ButtonUIElement _leftArrorw;
	ButtonUIElement _rightArrow;
	
	public AdvLogPanel()
	{
	}
	
	public static AdvLogPanel CreateAdvLogPanel()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/AdvLogPanel", typeof(GameObject)));
		AdvLogPanel advLog = obj.GetComponent<AdvLogPanel>();
		advLog.Initialize();
		return advLog;
	}
	
	protected override void InitializeElement ()
	{
		_currentPage = 1;
		
		UI3DIcon background = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/AdvLog_Background");
		background.SetToFullScreen(1.0f, true, false);
		background.SetCanBeHit(false);
		
		UITextElement title = UITextElement.CreateText("Adventurer's Log", "GRF", 62.0f);
		title.SetColor(Color.black);
		title.SetAlignment(TextAnchor.MiddleLeft , TextAlignment.Left);
		title.SetRelativeScreenPosition(new Vector2(0.18f,0.8f), 0.5f);
		
		_leftArrorw = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowLeft", "UITextures/LandmarkPanel/PanelArrowLeftPush", null);
        _leftArrorw.SetPixelDimensions(128, 128);
        _leftArrorw.SetRelativeScreenPosition(new Vector2(0.12f, 0.475f), 0.05f);
        _leftArrorw.AddListener(this);
        _leftArrorw.SetCustomRelativeCollisionBoundary(new Vector2(0.1f, 0.1f), true);
        _leftArrorw.transform.parent = this.transform;
		
		_rightArrow = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/PanelArrowRight", "UITextures/LandmarkPanel/PanelArrowRightPush", null);
        _rightArrow.SetPixelDimensions(128, 128);
        _rightArrow.SetRelativeScreenPosition(new Vector2(0.88f, 0.475f), 0.05f);
        _rightArrow.AddListener(this);
        _rightArrow.SetCustomRelativeCollisionBoundary(new Vector2(0.1f, 0.1f), true);
        _rightArrow.transform.parent = this.transform;
		
		GrowIconEffect rightGrow = _rightArrow.gameObject.AddComponent<GrowIconEffect>();
		GrowIconEffect leftGrow = _leftArrorw.gameObject.AddComponent<GrowIconEffect>();
		rightGrow._growRate = .5f;
		rightGrow._maxSize = 0.3f;
		leftGrow._growRate = .5f;
		leftGrow._maxSize = 0.3f;
		
		background.gameObject.transform.parent = this.transform;
		title.gameObject.transform.parent = this.transform;
		
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
	}
	
	public override void DoDestroy ()
	{
		if (GestureManager.Exists()){
			GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
		}
		base.DoDestroy ();
	}
	
	protected override void DoShow ()
	{
		// Pages 1 and 2 form the first spread, which has nothing before it, so the left arrow is
		// hidden there.
		if(_currentPage == 1 || _currentPage == 2){
			_leftArrorw.Hide();
		}
	}
	
	public void InitializeByDate(DateTime date)
	{
		_currentDate = date;
		// A result of -1 means no page holds the date. The panel then opens at _currentPage, which
		// is 1 on a fresh panel or otherwise the page last shown.
		int firstPageForDay = AdventurersLogManager.GetInstance().GetFirstPageForDate(_currentDate);
		if (firstPageForDay != -1) {
			InitializeByPage(firstPageForDay);
		} else {
			InitializeByPage(_currentPage);	
		}
	}
	
	public void InitializeByPage(int page)
	{
		// Clamps backward steps from the first spread: page 1 minus 2 gives -1, which becomes 1.
		if(page < 1){
			page = 1;
		}
		_currentPage = page;
		if(_pages != null){
			_pages.DestroyElement();
		}
		
		_pages = UIContainer.CreateContainer();
		_pages.transform.parent = this.transform;
		SetupPage(page);
		// Also draws the partner page. Page 4 adds page 3 and page 5 adds page 6, so each spread
		// is an odd page and the even page after it.
		if (page % 2 == 0) { //even
			SetupPage(page-1);			
		}
		else {
			SetupPage(page+1);						
		}
		
		_pages.Show();
		
		if(_currentPage == 1 || _currentPage == 2){
			_leftArrorw.Hide();
		}else{
			_leftArrorw.Show();
		}
	}
	
	private void SetupPage(int page)
	{
		List<DateEvent> eventsForPage = AdventurersLogManager.GetInstance().GetEventsByPage(page);
		
		// Text starts near the top; odd pages sit at x 0.15 and even pages at 0.55.
		float verticalPosition = 0.73f;
		float horizonatalPosition = 0.15f;
		if (page % 2 == 0) {  //page is even
			horizonatalPosition = 0.55f;
		}
		DateEvent.DateEventSorter sorter = new DateEvent.DateEventSorter();
		eventsForPage.Sort(sorter);
		int linesShownCount = 0;
		foreach(DateEvent evt in eventsForPage)
		{
			float textSize = 32.0f;
			Color color = Color.black;
			if(evt.GetEventType() == DateEventType.DateLog){
				textSize = 35.0f;
			}
			if(evt.IsFutureEvent())
			{
				color = Color.blue;
			}
			UITextElement text = UITextElement.CreateText(evt.GetTitleString(), "GRF", textSize, AdventurersLogManager.MAX_CHARS_PER_LINE);
			text.SetColor(color);
			text.SetAlignment(TextAnchor.UpperLeft , TextAlignment.Left);
			text.SetRelativeScreenPosition(new Vector2(horizonatalPosition, verticalPosition), 0.2f);
			int numberOfLines = text.GetNumLines();
			int calStartPage = evt.GetRecordStartPage();
			if (calStartPage == page) { //front on page
				if (linesShownCount + numberOfLines > AdventurersLogManager.EVENTS_PER_PAGE) {
					int linesToRemove = linesShownCount + numberOfLines - AdventurersLogManager.EVENTS_PER_PAGE;
					text = text.DeleteLines( numberOfLines - linesToRemove, numberOfLines - 1);
					numberOfLines = (numberOfLines - linesToRemove);
				}
			}
			else { //ends on page
				int eventRecordsLeft = evt.GetRecordsOnEndPage();
				text = text.DeleteLines(0, numberOfLines - eventRecordsLeft - 1);
				numberOfLines = eventRecordsLeft;
			}
			// Only non-DateLog entries get a bullet, set just left of and below the text's
			// top-left corner.
			if (evt.GetEventType() != DateEventType.DateLog) {
				UI3DIcon bullet = UI3DIcon.Create3DIcon("UITextures/CalendarPanel/BulletPoint");
				bullet.SetPixelDimensions(16, 16);
				bullet.SetRelativeScreenPosition(new Vector2(horizonatalPosition - 0.018f, verticalPosition - .011f), 0.2f);
				bullet.gameObject.transform.parent = _pages.transform;
			}
			text.gameObject.transform.parent = _pages.transform;
			// Each kept line moves the next entry down 0.04. For example, a 3-line entry starting
			// at 0.73 moves the next entry to 0.61.
			linesShownCount += numberOfLines;
			verticalPosition -= 0.04f * (numberOfLines);
		}
		
		UITextElement pageText = UITextElement.CreateText(""+page, "GRF", 27.0f);
		pageText.SetColor(Color.black);
		pageText.SetAlignment(TextAnchor.MiddleLeft , TextAlignment.Left);
		pageText.SetRelativeScreenPosition(new Vector2(horizonatalPosition + .15f, 0.2f), 0.2f);

		pageText.gameObject.transform.parent = _pages.transform;
	}
	
	public void Init()
	{
		
	}
	public bool HandleUIEvent(UIEvent e)
	{
		// Either arrow moves by a whole spread, and the event is always reported as handled.
		if(e.GetEventType() == UIEventType.ButtonClicked){
			if(e.GetSource() == _leftArrorw){
				InitializeByPage(_currentPage-2);
			}
			else if(e.GetSource() == _rightArrow){
				InitializeByPage(_currentPage+2);
			}
		}
		return true;
	}
	public bool HandleGestureEvent(GestureEvent e)
	{
		switch (e.GetEventType())
		{
		// Swiping left turns forward and swiping right turns back, by two pages as the arrows do.
		case GestureEventType.SwipeLeft:
			{
				InitializeByPage(_currentPage+2);
			}
			break;
		case GestureEventType.SwipeRight:
			{
				InitializeByPage(_currentPage-2);
			}
			break;
		}
		
		return false; // non-consuming event
	}
}
