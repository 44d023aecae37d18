/// <summary>
/// Receiver of combat events, with an Init hook and a bool-returning handler.
/// </summary>
public interface ICombatHandler {
	void Init();
	bool HandleCombatEvent(GameCombatEvent e);
}
