/// <summary>
/// Receiver of gesture events; it has a single bool-returning handler and no Init.
/// </summary>
public interface IGestureHandler {
	bool HandleGestureEvent(GestureEvent e);
}
