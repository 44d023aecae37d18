/// <summary>
/// Receiver of boasting events, with an Init hook and a bool-returning handler.
/// </summary>
public interface IBoastingHandler {
	void Init();
	bool HandleBoastingEvent(BoastingEvent e);
}
