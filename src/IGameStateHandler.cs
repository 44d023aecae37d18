/// <summary>
/// Receiver of game state change events; unlike most handlers, it has no Init.
/// </summary>
public interface IGameStateHandler {
	bool HandleGameStateChange(GameStateEvent e);
}
