using UnityEngine;

[RequireComponent(typeof(LandmarkPath))]
public abstract class PathCurve : MonoBehaviour
{
    protected float stepSizeUsed;
    protected float curveLength;
    protected float maxPercentage = 1.0f;

    private bool useReparameterized = false;

    public virtual void Setup()
    {
    }

    public void SetMaxPercentage(float max)
    {
        maxPercentage = max;
    }

    public float GetCurveLength() { return curveLength; }
    /// <summary>
    /// Uses the progress directly, without the reparameterized lookup.
    /// </summary>
    public Vector3 GetPosition(float distance)
    {
        float progress = GetProgress(distance);
        return GetNonreparamPosition(progress);
    }

    /// <summary>
    /// Turns a distance along the curve into a progress between 0 and maxPercentage, never above 1.
    /// For example, length 20, max 0.5 and distance 15 give 0.75, clamped to 0.5.
    /// </summary>
    public float GetProgress(float distance)
    {
        float percentage = 0.0f;

        // curveLength is set by a subclass's Reparameterize, so that must run before any distance
        // lookup.
        percentage = distance / GetCurveLength();

        // fix abs value issue (shouldn't happen anymore, but just in case)
        percentage = Mathf.Abs(percentage);

        // clamp it at its own maximum value
        if (percentage > maxPercentage)
        {
            percentage = maxPercentage;
        }

        // for safety, clamp at 1.0f (this may never happen now)
        if (percentage > 1.0f)
        {
            percentage = 1.0f;
        }

        if (percentage < 0.0f) // shouldn't happen because of fixes above, but just in case...
        {
            percentage = 0.0f;
        }

        return percentage;
    }

    protected virtual Vector3 GetNonreparamPosition(float progress)
    {
        return Vector3.zero;
    }

    protected virtual Vector3 GetReparamPosition(float progress) { return Vector3.zero; }

    public virtual void Reparameterize(float stepSize) { }
    protected virtual float GetReparameterizedValue(float position) { return -1.0f; }
}
