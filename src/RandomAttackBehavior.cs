using UnityEngine;

[AddComponentMenu("Combat/Attack Behaviors/Random Ability Attack")]
public class RandomAttackBehavior : IAttackBehavior
{
	public int _startIndex;

	public RandomAttackBehavior()
	{
	}
	
	/// <summary>
	/// Index ranges from _startIndex to _startIndex + count - 1, so a non-zero start can reach past
	/// the last ability.
	/// </summary>
	public override Ability GetAbility(CharacterCombatController character)
	{
		int numAbilities = character.GetCharacterData().GetNumberActiveAbilities();
		if( numAbilities <= 0 )
		{
			return null;
		}
		int indexToUse = _startIndex + (int)Mathf.Floor(Random.value * numAbilities);
		return character.GetCharacterData().GetActiveAbility(indexToUse);
	}
}
