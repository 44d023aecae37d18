/*
 * Turns a drag into repeated slide events. Each time the finger gets minGestureLength from the
 * last reported point while moving in a steady direction, it reports the dominant axis and signed
 * distance, then measures from that point again. A touch-down starts tracking, and a touch event
 * or the end of a drag stops it; the end of a drag also reports SlideEnded with the final
 * position.
 */
using UnityEngine;

public class SlideGesture : Gesture
{
	/// <summary>
	/// Compared with distances in the same units as input event positions.
	/// </summary>
	public float minGestureLength = 2.0f; 		// minimum total 'pixel' location
	public float maxAngleDeviation = 15.0f;		// the maximum angle deviation from start of gesture to the end

	private Vector2 startOfGesture;
	private Vector2 currentDirection;
	private Vector2 lastPosition;

	private bool checkingForSwipe;

	public override void Init()
	{
		checkingForSwipe = false;
		name = "Slide Gesture";
	} // end Init()

	private void ResetSlide()
	{
		checkingForSwipe = false;
		startOfGesture = Vector2.zero;
		lastPosition = Vector2.zero;
	} // end ResetSlide()


	public override bool HandleTouchDown( GameInputEvent e )
	{
		startOfGesture = e.GetPosition();
		lastPosition = e.GetPosition();
		currentDirection = Vector2.zero;
		checkingForSwipe = true;
		return true;
	} // end HandleTouchDown()

	public override bool HandleTouch( GameInputEvent e )
	{
		ResetSlide();
		return false;
	} // end HandleTouch()

	public override bool HandleDrag( GameInputEvent e )
	{
		// We can't detect a swipe yet
		if( !checkingForSwipe )
		{
			return false;
		}

		if( startOfGesture == e.GetPosition() )
		{
			return false;
		}
		
		Vector2 testNorm = e.GetPosition() - lastPosition;
		testNorm.Normalize();

		// Angle between the direction averaged so far and this step; the step is folded into the
		// average even when it is rejected below.
		float angle = Vector2.Angle( currentDirection, testNorm );

		currentDirection +=testNorm;
		currentDirection.Normalize();
		
		if( angle > maxAngleDeviation )
		{
			// A rejected step also leaves lastPosition unchanged, so the next step is measured
			// from the last accepted point.
			return false;
		}

		float distance = Vector2.Distance( startOfGesture, e.GetPosition() );
		
		if( distance >= minGestureLength )
		{
			GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
			eventData.SetSource( this );

			float diffX = (e.GetPosition().x - startOfGesture.x);
			float diffY = (e.GetPosition().y - startOfGesture.y);
			// Example: start (100,100) and now (103,101) give a distance of about 3.16, which
			// passes the default 2; diffX 3 beats diffY 1, so SlideRight is sent with 3. A tie
			// goes to the vertical branch.
			if( Mathf.Abs( diffX ) > Mathf.Abs( diffY ) )
			{
				if( diffX > 0 )
				{
					eventData.Init( GestureEventType.SlideRight );
				}
				else
				{
					eventData.Init( GestureEventType.SlideLeft );
				}

				eventData.SetObject( diffX );
			}
			else
			{
				if( diffY > 0 )
				{
					eventData.Init( GestureEventType.SlideUp );
				}
				else
				{
					eventData.Init( GestureEventType.SlideDown );
				}

				eventData.SetObject( diffY );
			}

			NotifyListeners( eventData );

			// reset start of gesture
			startOfGesture = e.GetPosition();
		}

		lastPosition = e.GetPosition();
		return true;
	} // end HandleDrag()

	public override bool HandleEndDrag( GameInputEvent e )
	{
		ResetSlide();
		
		GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
		eventData.Init( GestureEventType.SlideEnded );
		eventData.SetSource( this );
		eventData.SetObject( e.GetPosition() ); // the last position of the end of drag
		
		NotifyListeners( eventData );

		return true;
	} // end HandleEndDrag()
}
