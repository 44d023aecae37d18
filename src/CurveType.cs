/// <summary>
/// Chooses between two curve shapes, LaGrange and a flipped LaGrange.
/// </summary>
public enum CurveType {
	LaGrange,
	FlippedLaGrange
}
