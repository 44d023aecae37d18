/*
 * Base for in-game path renderers. Start caches the LandmarkPath, Setup forwards to the DoSetup
 * hook, and the base RenderPath returns false.
 */
using UnityEngine;

[RequireComponent(typeof(LandmarkPath))]
public abstract class PathCurveRenderer : MonoBehaviour
{
    protected LandmarkPath _path;

    public float stepSize = 0.01f;

    void Start()
    {
        _path = gameObject.GetComponent<LandmarkPath>();
    }

    public void Setup()
    {
        DoSetup();
    }

    protected virtual void DoSetup() { }

    public virtual bool RenderPath()
    {
        return false;
    }
}
