/*
 * Base component for ability conditions. It stores the action to fire, and subclasses override
 * ConditionMet and HandleCombatEvent, which both return false here.
 */
using UnityEngine;

abstract public class CombatCondition : MonoBehaviour, IAbilityCondition, ICombatHandler 
{
	public virtual void Init()
	{
	}

	public void SetActionToFire(IAbilityAction action)
	{
		_actionToFire = action;
	}

	public virtual bool ConditionMet()
	{
		return false;
	}
	
	public virtual bool HandleCombatEvent(GameCombatEvent e)
	{
		return false;
	}
	
	protected IAbilityAction _actionToFire;
}
