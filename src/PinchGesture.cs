using UnityEngine;
using System.Collections.Generic;

// Handles zoom in and zoom out
public class PinchGesture : Gesture
{
	public float minPinchLength = 0.15f;
	/// <summary>
	/// Measured in screen-normalised units, e.g. on a 1920 pixel wide screen a horizontal change of
	/// 19.2 pixels equals 0.01.
	/// </summary>
	public float minReportingDistance = 0.01f;	// This is the minimum distance that our fingers must of traveled before raising the pinch gesture
	
	// We need to store the last finger positions and when they were made inorder to determine the gesture direction
	private List< bool > _fingerDown;
	/// <summary>
	/// Positions are divided by screen width and height, so x and y each run from 0 to 1.
	/// </summary>
	private List< Vector2 > _lastFingerPosition;

	private float lastDistance; // this is the last distance that we reported


	public override void Init()
	{
		name = "Pinch Gesture";
		_fingerDown = new List<bool>();
		_lastFingerPosition = new List<Vector2>();

		// Two slots, indexed by finger id 0 and 1; higher ids are ignored.
		_fingerDown.Add( false );
		_fingerDown.Add( false );
		_lastFingerPosition.Add( Vector2.zero );
		_lastFingerPosition.Add( Vector2.zero );

		// -1 means no pinch is in progress, so the next two-finger drag raises PinchStarted.
		lastDistance = -1;
	} // end Init()

	private void ResetSlide()
	{
	} // end ResetSlide()

	private bool BothFingersDown()
	{
		foreach( bool fingerDown in _fingerDown )
		{
			if( !fingerDown )
			{
				return false;
			}
		}

		return true;
	} // end BothFingersDown()
	
	private Vector2 GetPinchVector()
	{
		return _lastFingerPosition[ 0 ] - _lastFingerPosition[ 1 ];
	} // end GetPinchVector()

	private Vector2 GetCenterPoint()
	{
		// Midpoint between the two fingers in normalised coordinates.
		return _lastFingerPosition[0] + (GetPinchVector() * 0.5f);
	} // end GetCenterPoint()

	/// <summary>
	/// Converts back to pixels, e.g. a normalised (0.5, 0) on a 1920 pixel wide screen gives 960.
	/// </summary>
	private float GetPixelDistance()
	{
		Vector2 pinch = GetPinchVector();
		pinch.x *= Screen.width;
		pinch.y *= Screen.height;

		return pinch.magnitude;
	} // end GetPixelDistance()

	private float GetPinchDistance()
	{
		Vector2 distance = GetPinchVector();
		return distance.magnitude;
	} // end GetPinchDistance()

	public override bool HandleTouch( GameInputEvent e )
	{
		if( e.GetFingerId() > 1 )
		{
			return false;
		}

		// PinchEnded is sent before the slot is cleared, while both fingers still count as down.
		if( BothFingersDown() )
		{
			EndPinch();	
		}

		// update the touch information
		_fingerDown[ e.GetFingerId() ] = false; 
		// Position and baseline are reset, so the next pinch starts from PinchStarted.
		_lastFingerPosition[ e.GetFingerId() ] = Vector2.zero;
		lastDistance = -1;

		return true;
	} // end HandleTouch()

	public override bool HandleTouchDown( GameInputEvent e )
	{
		if( e.GetFingerId() > 1 )
		{
			return false;
		}
		
		// update the touch information
		_fingerDown[ e.GetFingerId() ] = true; 

		Vector2 position = e.GetPosition();
		position.x /= Screen.width;
		position.y /= Screen.height;

		_lastFingerPosition[ e.GetFingerId() ] = position;

		return true;
	} // end HandleTouchDown()

	public override bool HandleDrag( GameInputEvent e )
	{
		if( e.GetFingerId() > 1 )
		{
			return false;
		}

		// update the last finger location
		Vector2 position = e.GetPosition();
		position.x /= Screen.width;
		position.y /= Screen.height;
		
		_lastFingerPosition[ e.GetFingerId() ] = position;

		// now if both are down, do a nice calculation
		if( BothFingersDown() )
		{
			// if last distance is the same report no change
			float dist = GetPinchDistance();

			if( lastDistance != -1 )
			{
				// The baseline moves only when a change is reported, so small steps add up. From
				// 0.30, moves to 0.305 and then 0.312 report a grow at 0.312.
				if( dist > lastDistance && (dist - lastDistance > minReportingDistance) )
				{
				GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
					eventData.Init( GestureEventType.PinchGrow );
					eventData.SetSource( this );
					eventData.SetObject( GetPixelDistance() );

					NotifyListeners( eventData );

					lastDistance = dist;
				}
				else if( lastDistance - dist > minReportingDistance )
				{
				GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
					eventData.Init( GestureEventType.PinchShrink );
					eventData.SetSource( this );
					eventData.SetObject( GetPixelDistance() );
					
					NotifyListeners( eventData );
					
					lastDistance = dist;
				}
				// else player is still attempting to drag a farther distance, continue
			} // end if( lastDistance != -1 )
			else
			{
				// The first drag with both fingers down sets the baseline and reports the pixel
				// distance, with the centre as the target.
				lastDistance = GetPinchDistance();
			GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
				eventData.Init( GestureEventType.PinchStarted );
				eventData.SetSource( this );
				eventData.SetObject( GetPixelDistance() );
				eventData.SetTarget( GetCenterPoint() );

				NotifyListeners( eventData );
			} // end else
		} // end if( BothFingersDown() )

		return true;
	} // end HandleDrag()

	public override bool HandleEndDrag( GameInputEvent e )
	{
		if( e.GetFingerId() > 1 )
		{
			return false;
		}
		
		if( BothFingersDown() )
		{
			EndPinch();
		}
		
		// update the touch information
		_fingerDown[ e.GetFingerId() ] = false; 

		return true;
	} // end HandleEndDrag()

	private void EndPinch()
	{
		lastDistance = -1;
		
		GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
		eventData.Init( GestureEventType.PinchEnded );
		eventData.SetSource( this );
		
		NotifyListeners( eventData );
	} // end EndPinch()
} // end class PinchGesture
