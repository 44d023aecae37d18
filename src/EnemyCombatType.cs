/// <summary>
/// Enemy fighting styles numbered from one: spear, sword or mage.
/// </summary>
public enum EnemyCombatType {
	SpearEnemy = 1,
	SwordEnemy = 2,
	MageEnemy = 3,
}
