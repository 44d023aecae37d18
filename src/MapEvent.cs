/*
 * Game event that carries a MapEventType, set through Init and read back with GetEventType.
 */
using UnityEngine;

public class MapEvent : GameEvent
{
    private MapEventType eventType;

    public MapEvent() { }

    public void Init(MapEventType eType)
    {
        eventType = eType;
    }

    public MapEventType GetEventType()
    {
        return eventType;
    }
}
