/// <summary>
/// Receiver of maze character events, with an Init hook and a bool-returning handler.
/// </summary>
public interface IMazeCharacterHandler {
	void Init();
	bool HandleMazeCharacterEvent(MazeCharacterEvent e);
}
