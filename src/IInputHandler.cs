/// <summary>
/// Receiver of raw input with Init plus one bool-returning callback per touch, drag and
/// accelerometer event kind.
/// </summary>
public interface IInputHandler {
	void Init();
	bool HandleTouchDown(GameInputEvent e);
	bool HandleTouch(GameInputEvent e);
	bool HandleTouchHeld(GameInputEvent e);
	bool HandleTouchEnd(GameInputEvent e);
	bool HandleDrag(GameInputEvent e);
	bool HandleEndDrag(GameInputEvent e);
	bool HandleAccelerometer(GameInputEvent e);
}
