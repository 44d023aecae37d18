/*
 * Keeps the child named "model" unrotated. When a game state starts or changes,
 * HandleGameStateChange zeroes the child's local rotation and returns true. Any other event
 * returns false.
 */
using UnityEngine;

[AddComponentMenu("General/Shadow Controller")]
public class ShadowController : MonoBehaviour
{
    private Transform model;

    void Start()
    {
        // The child is looked up only here, so game state events must not arrive before Start
        // runs.
        model = transform.FindChild("model");
    }

    void Reset()
    {
        model.localEulerAngles = Vector3.zero;
    }

    public bool HandleGameStateChange(GameStateEvent e)
    {
        switch (e.GetEventType())
        {
            case GameStateEventType.StateStarted:
            case GameStateEventType.StateChanged:
                Reset();
                return true;

            default:
                return false;
        }
    }
}
