/// <summary>
/// Kinds of change a character event reports, such as death, health, XP and items.
/// </summary>
public enum CharacterEventType {
	Died,
	HealthChanged,
	RageChanged,
	XPChanged,
	LevelChangedByXP,
	ItemQtyChanged,
	IconChanged,
	SwarmWaveChanged,
	BargainEnemyWithFriend,
	ResurrectWithFriend,
}
