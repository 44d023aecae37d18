using UnityEngine;

public class CutsceneEventSubject : EventSubject<ICutsceneHandler>
{
    //-------------------------------------------------------------------------

    protected override void DoNotify(ICutsceneHandler observer, GameEvent e)
    {
        // The cast relies on every event sent through this subject being a CutsceneEvent.
        CutsceneEvent cs = (CutsceneEvent)e;
        observer.HandleCutsceneEvent(cs);
    }
}
