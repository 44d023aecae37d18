/// <summary>
/// Item categories: none, gold, crystal, potion or upgrade.
/// </summary>
public enum ItemType {
	None,
	Gold,
	Crystal,
	Potion,
	Upgrade
}
