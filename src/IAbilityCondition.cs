/// <summary>
/// Ability condition holding the action to fire and reporting whether it is met.
/// </summary>
public interface IAbilityCondition {
	void Init();
	void SetActionToFire(IAbilityAction action);
	bool ConditionMet();
}
