/// <summary>
/// Map notifications about landmark state, player arrival and opening a landmark path.
/// </summary>
public enum MapEventType {
	LandmarkEnabled,
	LandmarkDisabled,
	LandmarkUnlocked,
	LandmarkLocked,
	PlayerArrived,
	OpenLandmarkPath
}
