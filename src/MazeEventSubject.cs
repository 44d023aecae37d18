/// <summary>
/// Delivers events to IMazeEventHandler observers after casting them to MazeEvent.
/// </summary>
public class MazeEventSubject : EventSubject<IMazeEventHandler>
{
	protected override void DoNotify(IMazeEventHandler observer, GameEvent e)
	{
		observer.HandleMazeEvent((MazeEvent)e);
	}
}
