/// <summary>
/// GameEvent carrying a UIEventType, set through Init and read back by GetEventType.
/// </summary>
public class UIEvent : GameEvent
{
	private UIEventType eventType;
	
	public UIEvent()
		{
		}
		
	public void Init( UIEventType eType )
		{
		eventType = eType;
		}
	
	public UIEventType GetEventType()
		{
		return eventType;
		}
}
