/// <summary>
/// Ways something can be unlocked: gold, crystals, XP, level, a previous maze or PlatinumStars.
/// </summary>
public enum LockMethod {
	Gold,
	Crystals,
	XP,
	Level,
	PreviousMaze,
	PlatinumStars
}
