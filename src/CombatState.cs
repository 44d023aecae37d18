/// <summary>
/// Combat lifecycle stages, from Initialized through Running and Finishing to Finished.
/// </summary>
public enum CombatState {
	Initialized,
	Started,
	Running,
	Finishing,
	Finished
}
