/// <summary>
/// Kinds of touch, drag and accelerometer input that an input event can report.
/// </summary>
public enum BasicInputEventType {
	TouchDownEvent,
	TouchHeld,
	TouchEvent,
	TouchEnd,
	DragEvent,
	DragEndEvent,
	AccelerometerChanged
}
