/*
 * Shows the pages of one tutorial section one at a time. InitializeElement builds a Next button
 * and label that start hidden and are reused for every page. GoToPage creates the text and icon
 * elements for a page and records them in _currentElements so HideElements can destroy them. A
 * button click sends TutorialPageDone, then either waits for an event (when the page lists events)
 * or advances; when the pages run out it sends TutorialSectionDone. Combat events whose type name
 * matches one of the current page's events jump to that page.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Tutorial Section handles logic for a section with a button and pages.
 */
[AddComponentMenu ("Tutorial/Tutorial Section")]
public class TutorialSection : UIContainer, ICombatHandler, IUIHandler {
	public int _orderNumber;
	public List<TutorialPage> _pages;

	private List<UIElement> _currentElements;
	
	/// <summary>
	/// Starts at -1 before the first page; any value at or past _pages.Count means the section is
	/// done.
	/// </summary>
	private int _currentPage;
	
	private ButtonUIElement _nextButton;
	private UITextElement _nextText;

	public void Awake() {
	}

	/**
	 * Initializes the element for pooling.
	 */
	protected override void InitializeElement() {
		_currentPage = -1;
		_currentElements = new List<UIElement>();
		
		_nextButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up",
			"buttons/button_red_smaller_down");

		_nextButton.SetPixelDimensions(256.0f, 128.0f);
		_nextButton.SetRelativeScreenPosition(new Vector2(0.75f, 0.25f), 0.05f);
		_nextButton.transform.parent = this.transform;
		
		_nextText = UITextElement.CreateText("Next", "GRF", 32.0f);
		_nextText.SetRelativeScreenPosition(new Vector2(0.75f, 0.25f), 0.03f);
		_nextText.SetCanBeHit(false);
		_nextText.transform.parent = this.transform;
		// Button and label stay hidden until GoToPage calls SetCanBeShown(true) and shows them.
		_nextText.SetCanBeShown(false);
		_nextText.Hide();
		
		_nextButton.SetCanBeShown(false);
		_nextButton.Hide();
		
		_nextButton.AddListener(this);
	}

	/// <summary>
	/// Page elements are destroyed, not just hidden, and the list is cleared so the next page
	/// starts empty; the button and label are only hidden because they are reused.
	/// </summary>
	private void HideElements() {
		foreach (UIElement element in _currentElements) {
			element.DestroyElement();
		}

		_nextButton.Hide();
		_nextText.Hide();
		
		_currentElements.Clear();
	}
	
	/**
	 * Shows the next page.
	 * @return True if there is another page to show. 
	 */
	public bool ShowNextPage() {
		HideElements();

		// Stops before _pages[_currentPage] is indexed once the section has already run past its
		// last page.
		if (IsDone()) {
			return false;
		}

		// From the starting -1, or when the page has no _nextPage, step to the following page;
		// otherwise jump. Example with 3 pages where page 0 has _nextPage 2: the first call shows
		// page 0, the second shows page 2, and the third moves to 3 and returns false.
		if (_currentPage == -1 || _pages[_currentPage]._nextPage < 0) {
			_currentPage++;
		} else {
			_currentPage = _pages[_currentPage]._nextPage;
		}

		// Catches stepping past the last page, including a _nextPage at or beyond the count.
		if (IsDone()) {
			return false;
		}
		
		GoToPage(_currentPage);
		
		return true;
	}
	
	private void GoToPage(int page) {
		TutorialPage tutorialPage = _pages[page];
		
		//Show the next page's elements.
		foreach (TutorialPageElement tutorialPageElement in tutorialPage._pageElements) {
			// Text is created only for non-empty _text; one item can yield both a text and an
			// icon.
			if (tutorialPageElement._text != null && tutorialPageElement._text != string.Empty) {
				UITextElement textElement;
				// A positive _maxCharactersForText is passed on to CreateText as a character
				// limit.
				if (tutorialPageElement._maxCharactersForText > 0) {
					textElement = UITextElement.CreateText(tutorialPageElement._text, "GRF", 32.0f,
						tutorialPageElement._maxCharactersForText);
				} else {
					textElement = UITextElement.CreateText(tutorialPageElement._text, "GRF", 32.0f);
				}
				textElement.SetColor(tutorialPageElement._textColor);
				textElement.SetRelativeScreenPosition(tutorialPageElement._relativeScreenPosition, 0.06f);
				textElement.transform.parent = this.transform;
				textElement.Show();
				_currentElements.Add(textElement);
			}
			
			if (tutorialPageElement._image != null) {
				UI3DIcon icon = UI3DIcon.Create3DIconAtRealSize(tutorialPageElement._image);
				icon.SetRelativeScreenPosition(tutorialPageElement._relativeScreenPosition, 0.065f);
				// An all-zero _textureSize keeps the icon at the texture's real size; any nonzero
				// component sets both dimensions.
				if (tutorialPageElement._textureSize.x != 0.0f || tutorialPageElement._textureSize.y != 0.0f) {
					icon.SetPixelDimensions(tutorialPageElement._textureSize.x,
						tutorialPageElement._textureSize.y);
				}
				icon.transform.parent = this.transform;
				icon.Show();
				_currentElements.Add(icon);
			}
		}
		
		_nextText.SetCanBeShown(true);
		_nextText.Show();
		_nextButton.SetCanBeShown(true);
		_nextButton.Show();
		// Recorded here as well so a jump from HandleCombatEvent becomes the current page.
		_currentPage = page;
	}
	
	/**
	 * Tutorial is done when there are no more pages to show.
	 */
	public bool IsDone() {
		return (_currentPage >= _pages.Count);
	}
	
	public void Init() {
		
	}
	
	/**
	 * Handles the event that the button has been pressed. 
	 */
	public bool HandleUIEvent(UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked) {
			// Tutorials wait when the current page is dependent on an event
			// that hasn't happened yet.
			UIEvent nextPageEvent = UIManager.GetInstance().GetNextUIEvent();
			nextPageEvent.Init(UIEventType.TutorialPageDone);
			nextPageEvent.SetSource(this);
			NotifyListeners(nextPageEvent, true);
			
			// For a page with events, its elements are cleared and TutorialWaiting is sent; the
			// page stays current until a matching combat event jumps elsewhere.
			if (_pages[_currentPage].HasEvents()) {
				HideElements();

				UIEvent waitingEvent = UIManager.GetInstance().GetNextUIEvent();
				waitingEvent.Init(UIEventType.TutorialWaiting);
				waitingEvent.SetSource(this);
				NotifyListeners(waitingEvent, true);
			} else if (!ShowNextPage()) {
				UIEvent eventToSend = UIManager.GetInstance().GetNextUIEvent();
				eventToSend.Init(UIEventType.TutorialSectionDone);
				eventToSend.SetSource(this);
				NotifyListeners(eventToSend, true);
			}
			return true;
		}
		return false;
	}

	public bool HandleCombatEvent(GameCombatEvent e) {
		if (IsDone()) {
			return false;
		}
		// The combat event type is matched by its ToString name against the page's event names.
		int pageId = _pages[_currentPage].GetPageForEvent(e.GetEventType().ToString());
		
		if (pageId != -1) {
			GoToPage(pageId);
			return true;
		}
		
		return false;
	}
}
