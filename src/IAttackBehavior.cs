/*
 * Abstract component whose GetAbility subclasses override; the default returns null.
 */
using UnityEngine;

public abstract class IAttackBehavior : MonoBehaviour
{
	protected IAttackBehavior() {}
	
	public virtual Ability GetAbility(CharacterCombatController character)
	{
		return null;
	}
}
