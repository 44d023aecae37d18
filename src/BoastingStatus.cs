/// <summary>
/// States a boasting can be in: in progress, succeeded, failed or not enabled.
/// </summary>
public enum BoastingStatus {
	InProgress,
	Success,
	Failed,
	NotEnabled
}
