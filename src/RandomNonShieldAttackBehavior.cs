/*
 * Picks a random active ability for a character. When the character has a shield passive ability,
 * index 0 is left out of the draw.
 */
using System;
using UnityEngine;

[AddComponentMenu("Combat/Attack Behaviors/Random NonShield Behavior")]
public class RandomNonShieldAttackBehavior : IAttackBehavior
{
    public RandomNonShieldAttackBehavior()
    {
    }

    public override Ability GetAbility(CharacterCombatController character)
    {
        int offsetIndex = 0;
        if (character.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Shield))
            offsetIndex = 1;
        
        int numActiveAbilities = character.GetCharacterData().GetNumberActiveAbilities() - offsetIndex;
        // If no ability is left after the offset, no ability is returned.
        if (numActiveAbilities <= 0)
            return null;
        
        // Example: with 4 active abilities and a shield, the count is 3, so floor(value*3)+1 gives
        // index 1, 2 or 3.
        int selectedIndex = offsetIndex + (int)(Mathf.Floor(UnityEngine.Random.value * numActiveAbilities));
        return character.GetCharacterData().GetActiveAbility(selectedIndex);
    }
}
