/// <summary>
/// Receiver of stat events, with an Init hook and a bool-returning handler.
/// </summary>
public interface IStatsHandler {
	void Init();
	bool HandleStatEvent(StatEvent e);
}
