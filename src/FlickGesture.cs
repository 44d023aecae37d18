using UnityEngine;

// Detects a flick within the accelerometer of your iPhone
public class FlickGesture : Gesture
{
	private bool _isResetting;
	/// <summary>
	/// Reading from the previous frame; each check uses only the change since then.
	/// </summary>
	private Vector3 _lastAcceleration;
	
	private float _minAccelNeeded;

	public override void Init()
	{
		name = "Flick Gesture";
		_isResetting = false;
		_lastAcceleration = Input.acceleration;
		// Compared against the squared length of the change, so 0.5 means a change of about 0.71
		// in acceleration units.
		_minAccelNeeded = 0.5f;
	} // end Init()

	// Your gestures need to utilize the update cycle
	public void Update()
	{
		Vector3 newAcceleration = Input.acceleration;
		Vector3 deltaAcceleration = _lastAcceleration - newAcceleration;
		
		// The squared length is never negative, so only the upper bound of the first test matters.
		float difference = deltaAcceleration.sqrMagnitude;
		
		// have we begun to stabilize (i.e. not moving)
		if( difference >= 0.0f && difference <= _minAccelNeeded )
		{
			// Once the change falls to the threshold or below, the next large change can raise a
			// new flick.
			_isResetting = false;
		}
		else if( difference > _minAccelNeeded && !_isResetting )
		{
			// since we want to see what direction the swing happens in figure out what axis moved the most
			float maxValue = Mathf.Abs(deltaAcceleration.x);
			// Comparisons are strict, so ties go to the earlier axis: x before y before z.
			int maxIndex = 0;
			float actualValue = deltaAcceleration.x;
			
			if( Mathf.Abs(deltaAcceleration.y) > maxValue )
			{
				maxIndex = 1;
				maxValue = Mathf.Abs(deltaAcceleration.y);
				actualValue = deltaAcceleration.y;
			}
			
			if( Mathf.Abs(deltaAcceleration.z) > maxValue )
			{
				maxIndex = 2;
				maxValue = Mathf.Abs(deltaAcceleration.z);
				actualValue = deltaAcceleration.z;
			}
			
			GestureEvent eventData = ScriptableObject.CreateInstance<GestureEvent>();
			eventData.SetSource( this );
			
			// Carries the signed change along the dominant axis.
			eventData.SetObject( actualValue );
			switch( maxIndex )
			{
				case 0: // The device was flick along the X axis
				{
					// The delta is previous minus current, so a positive value means the reading
					// dropped along this axis.
					if( actualValue > 0.0f )
					{
						// We want to send a flick down gesture
						eventData.Init( GestureEventType.FlickDown );
					}
					else
					{
						// We want to send a flick up gesture
						eventData.Init( GestureEventType.FlickUp );
					}
				}
				break;
					
				case 1: // The device was flicked along the y axis
				{
					if( actualValue > 0.0f )
					{
						// We want to send a flick right gesture
						eventData.Init( GestureEventType.FlickRight );
					}
					else
					{
						// We want to send a flick left gesture
						eventData.Init( GestureEventType.FlickLeft );
					}
				}
				break;
					
				case 2: // the device was flicked along the z axis
				{
					if( actualValue > 0.0f )
					{
						// we want to send a flick out gesture
						eventData.Init( GestureEventType.FlickOut );
					}
					else
					{
						// we want to send a flick in gesture
						eventData.Init( GestureEventType.FlickIn );
					}
				}
				break;
			} // end switch
			
			// The event is freed after notification, so listeners must not hold on to it.
			NotifyListeners( eventData );
			
			// Blocks further flicks until a calm frame, so one sharp movement raises only one
			// event.
			_isResetting = true;
		} // end else
		
		// Updated every frame, including frames where a flick is suppressed.
		_lastAcceleration = newAcceleration; // set the previous acceleration
	} // end Update()
} // end class FlickGesture
