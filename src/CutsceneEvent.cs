/*
 * A game event that records which cutscene transition happened. Init sets the type, and listeners
 * read it back with GetEventType.
 */
using UnityEngine;

public class CutsceneEvent : GameEvent
{
    #region Members

    private CutsceneEventType eventType;

    #endregion
    //-------------------------------------------------------------------------

    public void Init( CutsceneEventType eType )
    {
        this.eventType = eType;
    }
    
    //-------------------------------------------------------------------------
    
    public CutsceneEventType GetEventType()
    {
        return this.eventType;
    }
}
