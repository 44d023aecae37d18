/// <summary>
/// Delivers events to IUIHandler observers; each event is cast to UIEvent before HandleUIEvent is
/// called.
/// </summary>
public class UIEventSubject : EventSubject<IUIHandler>
{
	public UIEventSubject() : base()
		{
		}
		
		protected override void DoNotify( IUIHandler observer, GameEvent e )
		{
		UIEvent event_obj = (UIEvent) e;
		
		observer.HandleUIEvent( event_obj );
		}			
}
