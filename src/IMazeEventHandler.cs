/// <summary>
/// Receiver of maze events, with an Init hook and a bool-returning handler.
/// </summary>
public interface IMazeEventHandler {
	void Init();
	bool HandleMazeEvent(MazeEvent e);
}
