/// <summary>
/// Action an ability runs; Init prepares it and PerformAction carries it out.
/// </summary>
public interface IAbilityAction {
	void Init();
	void PerformAction();
}
