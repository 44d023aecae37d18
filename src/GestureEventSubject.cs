/*
 * Casts every notified event to GestureEvent and passes it to the handler's HandleGestureEvent.
 */
using UnityEngine;

public class GestureEventSubject : EventSubject< IGestureHandler >
{
	protected override  void DoNotify( IGestureHandler observer, GameEvent e )
	{
		GestureEvent eventData = (GestureEvent)e;
		observer.HandleGestureEvent( eventData );
	} // end DoNotify()
} // end class GestureEventSubject
