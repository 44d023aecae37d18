/// <summary>
/// Receiver of cutscene events, with an Init hook and a bool-returning handler.
/// </summary>
public interface ICutsceneHandler {
	void Init();
	bool HandleCutsceneEvent(CutsceneEvent e);
}
