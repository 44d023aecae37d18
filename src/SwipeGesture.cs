using UnityEngine;

// finger swipe gestures (at least one finger must move from point A to point B, then lifted)
public class SwipeGesture : Gesture
{
	/// <summary>
	/// Distance from the touch-down point, in input position units.
	/// </summary>
	public float minGestureLength = 150.0f; 	// minimum total 'pixel' location
	public float maxAngleDeviation = 15.0f;		// the maximum angle deviation from start of gesture to the end
	
	private Vector2 startOfGesture;
	private Vector2 currentDirection;
	private Vector2 lastPosition;
	
	private bool checkingForSwipe;

	public override void Init()
	{
		checkingForSwipe = false;
		name = "Swipe Gesture";
	}

	public override bool HandleTouchDown( GameInputEvent e )
	{
		startOfGesture = e.GetPosition();
		lastPosition = startOfGesture;
		currentDirection = Vector2.zero;
		checkingForSwipe = true;
		return true;
	} // end HandleTouchDown()

	/// <summary>
	/// Unlike SlideGesture, a touch event does not cancel a pending swipe.
	/// </summary>
	public override bool HandleTouch( GameInputEvent e )
	{
		return false;
	} // end HandleTouch()

	public override bool HandleDrag( GameInputEvent e )
	{
		// We can't detect a swipe yet
		if( !checkingForSwipe )
		{
			return false;
		}

		// if no movement is recorded, skip
		if( startOfGesture == e.GetPosition() )
		{
			return false;
		}
		
		Vector2 testNorm = e.GetPosition() - lastPosition;
		testNorm.Normalize();
		
		float angle = Vector2.Angle( currentDirection, testNorm );
		
		currentDirection +=testNorm;
		currentDirection.Normalize();

		// A rejected step returns before lastPosition is updated, so the next step is measured
		// from the older position.
		if( angle > maxAngleDeviation )
		{
			return false;
		}

		float distance = Vector2.Distance( startOfGesture, e.GetPosition() );
		
		if( distance >= minGestureLength )
		{
			GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
			eventData.SetSource( this );

			// The difference is start minus current, the reverse of SlideGesture, so a positive
			// diffX means the finger moved toward smaller x.
			float diffX = (startOfGesture.x - e.GetPosition().x);
			float diffY = (startOfGesture.y - e.GetPosition().y);
			if( Mathf.Abs( diffX ) > Mathf.Abs( diffY ) ) // is our horizonal diff bigger (left/right swipe) 
			{
				if( diffX > 0 )
				{
					eventData.Init( GestureEventType.SwipeLeft );
				}
				else
				{
					eventData.Init( GestureEventType.SwipeRight );
				}
			}
			else
			{
				// A decrease in y is reported as SwipeUp and an increase as SwipeDown.
				if( diffY > 0 )
				{
					eventData.Init( GestureEventType.SwipeUp );
				}
				else
				{
					eventData.Init( GestureEventType.SwipeDown );
				}
			}

			NotifyListeners( eventData );
			// Only one swipe is raised per touch; further drags are ignored until the next touch
			// down.
			checkingForSwipe = false;
		} // end if( distance >= minGestureLength )

		lastPosition = e.GetPosition();

		return true;
	} // end HandleDrag()

	public override bool HandleEndDrag( GameInputEvent e )
	{
		// Resetting here makes stray drags after the finger lifts return false.
		checkingForSwipe = false;
		startOfGesture = Vector2.zero;
		lastPosition = Vector2.zero;

		return true;
	} // end HandleEndDrag()
}
