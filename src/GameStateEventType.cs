/// <summary>
/// Game state notifications: a state has started or the state changed.
/// </summary>
public enum GameStateEventType {
	StateStarted,
	StateChanged
}
