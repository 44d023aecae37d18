/*
 * Delivers each event to IBoastingHandler observers as a BoastingEvent; any other GameEvent type
 * throws at the cast.
 */
using UnityEngine;

public class BoastingEventSubject : EventSubject<IBoastingHandler> {
	public BoastingEventSubject() {}

	protected override void DoNotify(IBoastingHandler observer, GameEvent e) {
		BoastingEvent boastingEvent = (BoastingEvent)e;
		observer.HandleBoastingEvent(boastingEvent);
	}
}
