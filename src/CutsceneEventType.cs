/// <summary>
/// Cutscene lifecycle notifications: loaded, played, paused, resumed, finished or stopped.
/// </summary>
public enum CutsceneEventType {
	CutsceneLoaded,
	CutscenePlayed,
	CutscenePaused,
	CutsceneResumed,
	CutsceneFinished,
	CutsceneStopped
}
