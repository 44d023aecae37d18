/// <summary>
/// A game event that carries a single GameStateEventType, which is set through Init after
/// construction.
/// </summary>
public class GameStateEvent : GameEvent
{
    private GameStateEventType eventType;

    public GameStateEvent()
    { }

    public void Init(GameStateEventType eType)
    {
        eventType = eType;
    }

    public GameStateEventType GetEventType()
    { return eventType; }
}
