/*
 * Base for landmark reactions to map events. HandleMapEvent ignores events aimed at any other
 * Landmark and routes enable, disable, unlock and lock events to virtual hooks that do nothing
 * here.
 */
using UnityEngine;

[RequireComponent(typeof(Landmark))]
public class LandmarkEffect : MonoBehaviour, IMapEventHandler
{
    public LandmarkEffect() { }

    #region IMapEventHandler Implementation
    public bool HandleMapEvent(MapEvent e)
    {
        if (e.GetTarget() != gameObject.GetComponent<Landmark>())
        {
            return false;
        }

        switch (e.GetEventType())
        {
            case MapEventType.LandmarkEnabled:
                EnableLandmark();
                break;

            case MapEventType.LandmarkDisabled:
                DisableLandmark();
                break;

            case MapEventType.LandmarkUnlocked:
                // The event's payload must be a boxed bool, passed on as newlyUnlocked.
                UnlockLandmark((bool)e.GetObject());
                break;

            case MapEventType.LandmarkLocked:
                LockLandmark();
                break;

            default:
                break;
        }
        // Returns true for every event aimed at this landmark, even types that have no hook.
        return true;
    }

    protected virtual void EnableLandmark()
    {
    }

    protected virtual void DisableLandmark()
    {
    }

    protected virtual void UnlockLandmark(bool newlyUnlocked)
    {
    }

    protected virtual void LockLandmark()
    {

    }
    #endregion
}
