using UnityEngine;

public class InputEventSubject : EventSubject< IInputHandler >
{
	// All further classes should extend this eventsubject class
	// This way they can simply override the actual notification function with whatever new one is required
	protected override void DoNotify( IInputHandler observer, GameEvent e )
	{
		// The cast throws if the event is not a GameInputEvent.
		GameInputEvent inputEvent = (GameInputEvent)e;
		// Event types not listed are ignored, and handler return values are discarded, so every
		// observer receives every event.
		switch( inputEvent.GetEventType() )
		{
			case BasicInputEventType.TouchDownEvent:
			{
				observer.HandleTouchDown( inputEvent );
			}
			break;

			case BasicInputEventType.TouchEvent:
			{
				observer.HandleTouch( inputEvent );
			}
			break;

			case BasicInputEventType.TouchHeld:
			{
				observer.HandleTouchHeld( inputEvent );
			}
			break;

			case BasicInputEventType.TouchEnd:
			{
				observer.HandleTouchEnd( inputEvent );
			}
			break;

			case BasicInputEventType.DragEvent:
			{
				observer.HandleDrag( inputEvent );
			}
			break;

			case BasicInputEventType.DragEndEvent:
			{
				observer.HandleEndDrag( inputEvent );
			}
			break;

			case BasicInputEventType.AccelerometerChanged:
			{
				observer.HandleAccelerometer( inputEvent );
			}
			break;
		} // end switch
	} // end DoNotify()
} // end class InputEventSubject
