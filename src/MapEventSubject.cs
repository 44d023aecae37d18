/*
 * Event subject for map handlers: DoNotify casts each event to MapEvent and hands it to the
 * observer.
 */
using UnityEngine;

public class MapEventSubject : EventSubject<IMapEventHandler>
{
    public MapEventSubject() { }

    protected override void DoNotify(IMapEventHandler observer, GameEvent e)
    {
        MapEvent mapEvent = (MapEvent)e;
        observer.HandleMapEvent(mapEvent);
    }
}
