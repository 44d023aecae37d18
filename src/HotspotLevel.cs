/// <summary>
/// Grade of a hotspot: None, Good, Critical or Bad.
/// </summary>
public enum HotspotLevel {
	None,
	Good,
	Critical,
	Bad
}
