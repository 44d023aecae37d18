/// <summary>
/// Boasting event kinds; the single member signals that a boasting changed.
/// </summary>
public enum BoastingEventType {
	BoastingChanged
}
