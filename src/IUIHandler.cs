/// <summary>
/// Receiver of UI events; EngageEnemy implements it to retry engaging after TutorialDone.
/// </summary>
public interface IUIHandler {
	void Init();
	bool HandleUIEvent(UIEvent e);
}
