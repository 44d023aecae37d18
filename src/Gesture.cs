using UnityEngine;

/// <summary>
/// Listens to input as an IInputHandler and notifies IGestureHandler listeners. Each default
/// handler returns false, and InputEventSubject ignores the return value.
/// </summary>
public abstract class Gesture : GestureEventSubject, IInputHandler
{
	// Do all gesture monitoring
	protected Gesture()
	{
	}

	// Your gestures need an init function to create it in the manager and assign any default properties
	public virtual void Init()
	{
		
	} // end Init()
	
	public virtual bool HandleTouchDown( GameInputEvent e )
	{
		return false;
	} // end HandleTouchDown()
	
	public virtual bool HandleTouch( GameInputEvent e )
	{
		return false;
	} // end HandleTouch()

	public virtual bool HandleTouchHeld( GameInputEvent e )
	{
		return false;
	} // end HandleTouchHeld()

	public virtual bool HandleTouchEnd( GameInputEvent e )
	{
		return false;
	} // end HandleTouchEnd()

	public virtual bool HandleDrag( GameInputEvent e )
	{
		return false;
	} // end HandleDrag()

	public virtual bool HandleEndDrag( GameInputEvent e )
	{
		return false;
	} // end HandleEndDrag()

	public virtual bool HandleAccelerometer( GameInputEvent e )
	{
		return false;
	} // end HandleAccelerometer()
} // end class Gesture
