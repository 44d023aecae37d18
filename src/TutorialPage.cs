/*
 * Serializable page data: the items to display, optional named events that jump to other pages,
 * and an optional next-page index where -1 means the following page.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Tutorial Page data container that contains textures and UIElements.
 */
[System.Serializable]
public class TutorialPage {
	public List<TutorialPageElement> _pageElements;
	
	public List<TutorialEvent> _events;
	public int _nextPage = -1;

	public bool HasEvents() {
		return (_events != null && _events.Count > 0);
	}
	
	/// <summary>
	/// Returns the _goToPage of the first event whose name matches exactly, or -1 when no event
	/// matches or the page has none.
	/// </summary>
	public int GetPageForEvent(string eventName) {
		if (_events == null || _events.Count <= 0) {
			return -1;
		}
		
		foreach (TutorialEvent tutorialEvent in _events) {
			if (tutorialEvent._eventName == eventName) {
				return tutorialEvent._goToPage;
			}
		}
		return -1;
	}
}
