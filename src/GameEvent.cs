using UnityEngine;

// This event should be utilized when raising any and all events throughout the game

public class GameEvent : ScriptableObjectPoolable
{
	/// <summary>
	/// Fields are untyped; receivers cast them by event type, e.g. a flick stores a float and a
	/// pinch start stores a Vector2 centre.
	/// </summary>
	private object _source; // The source of this event, should be set upon raising the event
	private object _target;  // the target of the event
	private object _object;  // extra miscellaneous object data

	// Use this for initialization
	private void OnEnable()
	{
		// Only the source is cleared here; target and object keep whatever was last set.
		_source = null;
	}

	public void SetSource( object source )
	{
		_source = source;
	} // end SetSource()

	public object GetSource()
	{
		return _source;
	} // end GetSource()

	public void SetTarget( object target )
	{
		_target = target;
	} // end SetTarget()

	public object GetTarget()
	{
		return _target;
	} // end GetTarget()

	public void SetObject( object data )
	{
		_object = data;
	} // end SetObject()

	public object GetObject()
	{
		return _object;
	} // end GetObject()
}
