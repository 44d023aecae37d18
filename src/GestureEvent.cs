using UnityEngine;

public class GestureEvent : GameEvent
{
	// The type of gesture event
	private GestureEventType eventType;

	/// <summary>
	/// Source, object and target are set separately by the gesture raising the event.
	/// </summary>
	public void Init( GestureEventType eType )
	{
		this.eventType = eType;
	} // end Init()

	public GestureEventType GetEventType()
	{
		return eventType;
	} // end GetEventType()
} // end class GestureEvent
