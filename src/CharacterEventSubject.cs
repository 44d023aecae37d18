/*
 * Hands each event to HandleCharacterEvent after casting to CharacterEvent; any other GameEvent
 * type throws.
 */
using UnityEngine;

public class CharacterEventSubject : EventSubject<ICharacterHandler>
{
    protected override void DoNotify(ICharacterHandler observer, GameEvent e)
    {
        CharacterEvent characterEvent = (CharacterEvent)e;
        observer.HandleCharacterEvent(characterEvent);
    }
}
