/// <summary>
/// StatEvent carries a StatEventType set by Init, and StatsEventSubject casts each notified
/// GameEvent to StatEvent before passing it to IStatsHandler observers.
/// </summary>
public class StatEvent : GameEvent
{
	private StatEventType eventType;

	public StatEvent()
	{
	}

	public void Init(StatEventType eType)
	{
		this.eventType = eType;
	}

	public StatEventType GetEventType()
	{
		return this.eventType;
	}
}
public class StatsEventSubject : EventSubject<IStatsHandler>
{
	public StatsEventSubject()
	{
	}

	protected override void DoNotify(IStatsHandler observer, GameEvent e)
	{
		StatEvent statEvent = (StatEvent)e;
		// The handler's bool result is discarded.
		observer.HandleStatEvent(statEvent);
	}
}
