/// <summary>
/// Receiver of map events; it has a single bool-returning handler and no Init.
/// </summary>
public interface IMapEventHandler {
	bool HandleMapEvent(MapEvent e);
}
