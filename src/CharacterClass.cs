/// <summary>
/// Player combat classes numbered from one; values 4 to 6 are named as pairs of classes 1 to 3.
/// </summary>
public enum CharacterClass {
	Sword = 1,
	Spear = 2,
	Mage = 3,
	SpearSword = 4,
	MageSword = 5,
	MageSpear = 6,
}
