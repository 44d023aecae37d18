/*
 * Tags a GameEvent with a CharacterEventType: Init stores it and GetEventType returns it.
 */
using UnityEngine;

public class CharacterEvent : GameEvent
{
    private CharacterEventType eventType;

    public void Init(CharacterEventType eType)
    {
        eventType = eType;
    }

    public CharacterEventType GetEventType()
    {
        return eventType;
    }
}
