/// <summary>
/// Delivers events to IMazeCharacterHandler observers after casting them to MazeCharacterEvent.
/// </summary>
public class MazeCharacterSubject : EventSubject<IMazeCharacterHandler>
{
	protected override void DoNotify( IMazeCharacterHandler observer, GameEvent e )
	{
		observer.HandleMazeCharacterEvent( (MazeCharacterEvent)e );
	}
}
