/// <summary>
/// Game event that carries a MazeCharacterEventType, set by Init after construction and read by
/// GetEventType.
/// </summary>
public class MazeCharacterEvent : GameEvent
{
	private MazeCharacterEventType		eventType;

	public MazeCharacterEvent()
	{
	}

	public void Init( MazeCharacterEventType eType )
	{
		eventType = eType;
	}

	public MazeCharacterEventType GetEventType()
	{
		return eventType;
	}
}
