/// <summary>
/// Maze character notifications: puzzle item quantity changed, or combat ended.
/// </summary>
public enum MazeCharacterEventType {
	PuzzleItemQtyChanged,
	CombatEnded
}
