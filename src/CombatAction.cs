/// <summary>
/// Base for ability actions between two characters. SetCombatants stores the attacker and defender,
/// and Init clears both. Subclasses override PerformAction, which does nothing here, to act on that
/// pair.
/// </summary>
abstract public class CombatAction : CombatEventSubject, IAbilityAction 
{		
	public void Init()
	{
		_attacker = _defender = null;
	}
		
	public void SetCombatants(BaseCharacterController attacker, BaseCharacterController defender)
	{
		_attacker = attacker;
		_defender = defender;
	}

	public virtual void PerformAction()
	{
	}
	
	protected BaseCharacterController _attacker;
	protected BaseCharacterController _defender;
}
