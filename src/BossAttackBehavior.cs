/*
 * Picks a boss attack at random from the attack names listed for the boss's current
 * transformation, then looks that name up as an active ability in the character data.
 */
using UnityEngine;

[AddComponentMenu("Combat/Attack Behaviors/Boss Attack Ability")]
public class BossAttackBehavior : IAttackBehavior
{
	public BossAttackBehavior()
	{
	}
	
	public override Ability GetAbility(CharacterCombatController character)
	{
		// The character must be a BossCombatController whose data is BossData, or these casts
		// throw InvalidCastException.
		BossCombatController bcc = (BossCombatController)character;
		BossData data = (BossData)bcc.GetCharacterData();
		
		System.Collections.Generic.List<string> atksAvailable = data.GetAttacksForLevel(bcc.GetCurrentTransformation());
		
		
		int numAtks = atksAvailable.Count;
		// Scales Random.value by the attack count and floors it to an index: with 3 attacks, 0.5
		// gives Floor(1.5) = 1.
		int indexToUse = (int)Mathf.Floor(Random.value * numAtks);
		
		return character.GetCharacterData().GetActiveAbility(atksAvailable[indexToUse]);
	}
}
