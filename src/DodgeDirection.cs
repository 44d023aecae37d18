/// <summary>
/// The four directions a dodge can take: left, right, up or down.
/// </summary>
public enum DodgeDirection {
	Left,
	Right,
	Up,
	Down,
}
