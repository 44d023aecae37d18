/// <summary>
/// Delivers each event to an IGameStateHandler by casting it to GameStateEvent.
/// </summary>
public class GameStateEventSubject : EventSubject<IGameStateHandler>
{
    protected override void DoNotify(IGameStateHandler observer, GameEvent e)
    {
        GameStateEvent stateEvent = (GameStateEvent)e;
        observer.HandleGameStateChange(stateEvent);
    }
}
