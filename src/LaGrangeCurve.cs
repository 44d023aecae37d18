using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Region Map/Curves/Shapes/LaGrange")]
public class LaGrangeCurve : PathCurve
{
    private List<Vector3> points;
    private List<float> distanceValues;
    
    public float yPos = 5.0f;

    public LaGrangeCurve() {}

    #region Helpers
    /// <summary>
    /// Snaps values near 0 or 1 exactly onto them, so the ends land on the first and last points.
    /// </summary>
    private float ClampProgress(ref float progress)
    {
        // Clamping code
        if (progress > 1.0f)
        {
            progress = 1.0f;
        }

        if (progress < 0.0f) // shouldn't happen because of fixes above, but just in case...
        {
            progress = 0.0f;
        }

        if (IsEqual(progress, 0.0f))
        {
            progress = 0.0f;
        }

        if (IsEqual(progress, 1.0f))
        {
            progress = 1.0f;
        }
        return progress;
    }

    private bool IsEqual(float a, float b)
    {
        return Mathf.Approximately(a, b);
    }
    #endregion Helpers

    #region PathCurve
    protected override Vector3 GetReparamPosition(float progress)
    {
        ClampProgress(ref progress);
        // Maps arc-length progress to the curve parameter before locating the point.
        float reparamProgress = GetReparameterizedValue(progress);
        ClampProgress(ref reparamProgress);

        float distanceToTravel = points[0].x + GetCurveLength() * reparamProgress;
        return new Vector3(distanceToTravel, yPos, Interpolate(distanceToTravel, points));
    }

    protected override Vector3 GetNonreparamPosition(float progress)
    {
        ClampProgress(ref progress);

        float distanceToTravel = points[0].x + GetCurveLength() * progress;

        return new Vector3(distanceToTravel, yPos, Interpolate(distanceToTravel, points));
    }

    /// <summary>
    /// Must run before Reparameterize or any position query, since those read points. Two points
    /// with the same x give a zero denominator in Interpolate.
    /// </summary>
    public override void Setup()
    {
        LandmarkPath path = gameObject.GetComponent<LandmarkPath>();
        points = new List<Vector3>();

        points.Add(path.GetStartPosition());

        //loop and ignore first/last control point
        points.AddRange(path._controlPoints);

        points.Add(path.GetEndPosition());

        // Overrides the inspector value so the curve sits just above the ground.
        yPos = 0.01f;
    }

    // Interpolate yValue based on given x
    private float Interpolate(float x, List<Vector3> points)
    {
        float sum = 0.0f;

        // Iterate through the points
        for (int i = 0; i < points.Count; i++)
        {
            float product = 1.0f;

            for (int j = 0; j < points.Count; j++)
            {
                if (i != j)
                {
                    // Calculate the denominator
                    product *= (x - points[j].x) / (points[i].x - points[j].x);
                }
            }

            sum += product * points[i].z;                               // z or y (points don't exist)
        }

        return sum;
    }

    public override void Reparameterize(float stepSize)
    {
        distanceValues = new List<float>();

        // The x span from start to end. It is negative when the end has a smaller x than the
        // start.
        curveLength = points[points.Count - 1].x - points[0].x;

        float nextStep = 0.0f;

        Vector3 lastPos = GetNonreparamPosition(nextStep);

        // Entry 0 is a zero placeholder, so entry i holds the x advance of step i.
        distanceValues.Add(0.0f);

        nextStep = stepSize;

        while (nextStep <= 1.0f)
        {
            Vector3 nextPos = GetNonreparamPosition(nextStep);
            distanceValues.Add(nextPos.x - lastPos.x);              // x or y
            lastPos = nextPos;

            //increment
            nextStep += stepSize;
        }

        stepSizeUsed = stepSize;
    }

    /// <summary>
    /// Inverts the table. It finds the step where cumulative advance reaches the target,
    /// interpolates inside it, and returns 1 if the target is never reached.
    /// </summary>
    protected override float GetReparameterizedValue(float position)
    {
        int pointCount = points.Count;
        float length = points[pointCount - 1].x - points[0].x;              // x or y

        position *= length;

        float min = 0.0f;
        // convert the distance value to t value
        float lengthCount = 0.0f;

        for (int i = 0; i < distanceValues.Count; i++)
        {
            lengthCount += distanceValues[i];
            // we have a max
            if (length >= 0.0f ? lengthCount >= position : lengthCount <= position)
            {
                // subtract last distance
                float distDelta = position - min;

                // this represents how much the current distance value 
                // was to the acceptable t value
                // Note: should make a value between 0 and 1
                float distDivision = lengthCount - min;

                // avoid divide by zero error
                float distPercent = 0.0f;
                if (distDivision != 0)
                {
                    distPercent = distDelta / distDivision;
                }
                // For example, with step 0.01 and a hit halfway through entry 5: 4*0.01 + 0.5*0.01
                // = 0.045.
                return Mathf.Max(i - 1, 0) * stepSizeUsed + distPercent * stepSizeUsed;
            }

            // keep track of the minimum value, the min should be equal to the previous step size
            min = lengthCount;
        }

        return 1.0f;
    }
    #endregion PathCurve
}
