/*
 * Game event carrying a BoastingEventType that is set by Init and read back by handlers.
 */
using UnityEngine;

public class BoastingEvent : GameEvent {
	private BoastingEventType eventType;

	public BoastingEvent() {}

	public void Init(BoastingEventType eType) {
		eventType = eType;
	}

	public BoastingEventType GetEventType() {
		return eventType;
	}
}
