using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Events for a single day. Init must be called before use, or _events is null.
/// </summary>
public class DateEventList : ScriptableObject {

	List<DateEvent> _events;
	
	public void Init() {
		_events = new List<DateEvent>();
	}
	
	public DateEvent GetEventByType(DateEventType eventType) {
		foreach(DateEvent de in _events){
			if (de.GetEventType() == eventType) {
				return de;
			}
		}
		return null;
	}
	
	public List<DateEvent> GetEvents() {
		return _events;
	}
	
	//Returns whether the event is new or an update
	public bool AddEvent(DateEvent dateEvent) {
		if (dateEvent.IsConsolidatable()) {
			// Merges only into the first existing event of the same type.
			DateEvent match = GetEventByType(dateEvent.GetEventType());
			if (match != null) {
				match.IncrementValue(dateEvent.GetValue());
				return false; //found a match, incremented value, stop now.
			}
		}
		
		//Not consolidatable or not a match
		_events.Add(dateEvent);
		return true;
	}
	
	public List<DateEvent> GetEventsByPage(int page) {
		List<DateEvent> eventsByPage = new List<DateEvent>();
		foreach(DateEvent de in _events){
			int start = de.GetRecordStartPage();
			int end = de.GetRecordEndPage(); //if the event spans multiple pages, it should be counted on all pages
			// An event is listed when the requested page is its start page or its end page.
			if (start == page || end == page) {
				eventsByPage.Add(de);
			}
		}
		return eventsByPage;
	}
	
}
