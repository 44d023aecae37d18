using UnityEngine;

// This is being passed down from Unity's Input system and will be fed into the Event Subject
// The notify functions of all event subjects use a GameEvent, we convert the information into a GameInputEvent to pass down the wire
// to our listeners

public class GameInputEvent : GameEvent
{
	/// <summary>
	/// InputEventSubject switches on this to choose the handler method.
	/// </summary>
	private BasicInputEventType eventType; // the input's event type, see GameEnums for more
	private Vector2 position; // current position
	private Vector2 deltaPosition; // difference in the position since dragged, same scale as position
	/// <summary>
	/// PinchGesture uses this as a list index, and only ids 0 and 1 are accepted there.
	/// </summary>
	private int fingerId; // What finger did this touch go down with? (only useful for iPhone/Android builds as servers extended multitouch)
	
	/// <summary>
	/// The id defaults to 0, so a caller that omits it always reports finger 0.
	/// </summary>
	public void Init( BasicInputEventType eType, Vector2 finalPosition, Vector2 delta, int id = 0 )
	{
		this.eventType = eType;
		this.position = finalPosition;
		this.deltaPosition = delta;
		this.fingerId = id;
	} // end Init()

	public Vector2 GetPosition()
	{
		return position;
	} // end GetPosition()
	
	public Vector2 GetDelta()
	{
		return deltaPosition;
	} // end GetDelta()

	public BasicInputEventType GetEventType()
	{
		return eventType;
	} // end GetEventType()

	public int GetFingerId()
	{
		return fingerId;
	}
} // end class GameInputEvent
