/// <summary>
/// How a hit is made: none, swipe, tap, or tap and hold.
/// </summary>
public enum HitType {
	None,
	Swipe,
	Tap,
	TapNHold
}
