/*
 * Selects the active ability at the configured index _attackToUse. It returns null when the
 * character has no abilities or the index is past the last one.
 */
using UnityEngine;

[AddComponentMenu("Combat/Attack Behaviors/Ordered Attack Behavior")]
public class OrderedAttackBehavior : IAttackBehavior
{
	public int _attackToUse;

	public OrderedAttackBehavior()
	{
	}
	
	public override Ability GetAbility(CharacterCombatController character)
	{
		int numAbilities = character.GetCharacterData().GetNumberActiveAbilities();
		if( numAbilities <= 0 || _attackToUse >= numAbilities)
		{
			return null;
		}
		return character.GetCharacterData().GetActiveAbility(_attackToUse);
	}
}
