/// <summary>
/// Recognized gestures, grouped into swipes, directional slides, pinch stages and directional
/// flicks.
/// </summary>
public enum GestureEventType {
	SwipeLeft,
	SwipeRight,
	SwipeUp,
	SwipeDown,
	
	SlideLeft,
	SlideRight,
	SlideUp,
	SlideDown,
	SlideEnded,
	
	PinchStarted,
	PinchGrow,
	PinchShrink,
	PinchEnded,
	
	FlickUp,
	FlickDown,
	FlickLeft,
	FlickRight,
	FlickOut,
	FlickIn
}
