using System.Linq;
using UnityEngine;

[AddComponentMenu("Region Map/Curves/Renderers/Debug Line")]
public class DebugLineCurveRenderer : DebugPathCurveRenderer
{
    /// <summary>
    /// Draws green debug segments every editor frame. Setup runs again first so moved control
    /// points show at once.
    /// </summary>
    public override bool RenderPath()
    {
        // A zero or negative step would never move the loop forward.
        if (stepSize <= 0)
        {
            return false;
        }

        PathCurve curve = gameObject.GetComponent<PathCurve>();
        curve.Setup();

        // The step size is equal to the percentage by which we increment
        // in the loop
        float percentage = 0.0f;

        // The length of the curve
        float curveLength = curve.GetCurveLength();

        // Set the Vector3 values for current position and last position as they will
        // both be the values at the start of the curve
        Vector3 currentPosition = curve.GetPosition(percentage * curveLength);

        percentage = stepSize;

        // loop from the beginning of the curve to the end of it, incrementing by a percentage
        // set by the stepSize variable above
        while (percentage <= 1.0f)
        {
            // Set current position to either the position at the next step, or
            // the end of the path, depending upon which comes first.
            Vector3 nextPosition = curve.GetPosition(curveLength * percentage);

            Debug.DrawLine(currentPosition, nextPosition, Color.green);

            // set current position to last position and loop again
            currentPosition = nextPosition;

            // increment percentage
            percentage += stepSize;
        }

        return true;
    }
}
