/// <summary>
/// Game event that carries a MazeEventType, set through Init and read through GetEventType.
/// </summary>
public class MazeEvent : GameEvent
{
	private MazeEventType		eventType;

	public MazeEvent()
	{
	}

	public void Init( MazeEventType eType )
	{
		eventType = eType;
	}

	public MazeEventType GetEventType()
	{
		return eventType;
	}

}
