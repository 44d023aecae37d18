using UnityEngine;

[AddComponentMenu("Combat/Attack Behaviors/Random Ability Attack")]
public class RandomAttackBehavior : IAttackBehavior
{
	public int _startIndex;

	public RandomAttackBehavior()
	{
	}
	
	/// <summary>
	/// Index ranges from _startIndex to count - 1, so it never reaches past
	/// the last ability.
	/// </summary>
	public override Ability GetAbility(CharacterCombatController character)
	{
		int numAbilities = character.GetCharacterData().GetNumberActiveAbilities();
		if( numAbilities <= _startIndex )
		{
			return null;
		}
		int indexToUse = Random.Range(_startIndex, numAbilities);
		return character.GetCharacterData().GetActiveAbility(indexToUse);
	}
}
