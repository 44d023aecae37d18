using UnityEngine;

[RequireComponent(typeof(PathCurve))]
[AddComponentMenu("Region Map/Curves/Renderers/Dot")]
public class DotCurveRenderer : PathCurveRenderer
{
    GameObject _dotContainer;

    protected override void DoSetup()
    {
        _dotContainer = new GameObject();
        _dotContainer.transform.parent = transform;
    }

    /// <summary>
    /// DoSetup must run first, since it creates the dot container. Dots appear only between 10% and
    /// 90% of the curve, each at least 1.4 units from the previous dot.
    /// </summary>
    public override bool RenderPath()
    {
        // remove old dots
        foreach (Transform child in _dotContainer.transform)
        {
            // Destroy is deferred to the end of the frame, so old dots still exist while new ones
            // are spawned.
            Destroy(child.gameObject);
        }

        PathCurve curve = gameObject.GetComponent<PathCurve>();
        // Overrides the inspector value, so the curve is always sampled in 1% steps.
        stepSize = 0.01f;

        // The length of the curve
        float curveLength = curve.GetCurveLength();

        // Spacing is measured from the curve start, even though the first 10% produces no dots.
        Vector3 lastPosition = curve.GetPosition(0.0f);

        // loop from the beginning of the curve to the end of it, incrementing by a percentage
        // set by the stepSize variable above
        for (float percentage = stepSize; percentage <= 1.0f; percentage += stepSize)
        {
            if (percentage < 0.1f || percentage > 0.9f)
            {
                continue;
            }
            // Set current position to either the position at the next step, or
            // the end of the path, depending upon which comes first.
            Vector3 nextPosition = curve.GetPosition(curveLength * percentage);

            float distance = Vector3.Distance(lastPosition, nextPosition);
            if (distance >= 1.4f)
            {
                GameObject dot = (GameObject)Instantiate(AssetLoader.Load("RegionMap/DotObject", typeof(GameObject)));
                dot.transform.parent = _dotContainer.transform;
                dot.transform.position = nextPosition;

                // set current position to last position and loop again
                lastPosition = nextPosition;
            }
        }
        return true;
    }
}
