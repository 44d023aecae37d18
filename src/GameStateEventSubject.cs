public class GameStateEventSubject : EventSubject<IGameStateHandler>
{
    protected override void DoNotify(IGameStateHandler observer, GameEvent e)
    {
        // This subject only expects GameStateEvent; any other GameEvent throws an
        // InvalidCastException here.
        GameStateEvent f = (GameStateEvent)e;
        observer.HandleGameStateChange(f);
    }
}
