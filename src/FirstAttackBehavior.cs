/*
 * Always selects the character's first active ability, or returns null when the character has no
 * active abilities.
 */
using UnityEngine;

[AddComponentMenu("Combat/Attack Behaviors/First Ability Attack")]
public class FirstAttackBehavior : IAttackBehavior
{
	public FirstAttackBehavior()
	{
	}
	
	public override Ability GetAbility(CharacterCombatController character)
	{
		int numAbilities = character.GetCharacterData().GetNumberActiveAbilities();
		if( numAbilities <= 0 )
		{
			return null;
		}
		return character.GetCharacterData().GetActiveAbility(0);
	}
}
