/*
 * Draws the path with the attached LineRenderer. RenderPath samples the PathCurve from its start
 * every stepSize of its length and loads those samples as the line's vertices.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(PathCurve))]
[RequireComponent(typeof(LineRenderer))]
[AddComponentMenu("Region Map/Curves/Renderers/Line")]
public class LineCurveRenderer : PathCurveRenderer
{
    protected override void DoSetup()
    {
        
    }

    public override bool RenderPath()
    {
        List<Vector3> points = new List<Vector3>();
        PathCurve curve = gameObject.GetComponent<PathCurve>();
        LineRenderer renderer = gameObject.GetComponent<LineRenderer>();

        float curveLength = curve.GetCurveLength();
        float percentage = 0.0f;

        // Sampling starts at 0, so a stepSize of 0.25 gives percentages 0, 0.25, 0.5, 0.75 and 1,
        // which makes five vertices.
        while (percentage <= 1.0f)
        {
            Vector3 nextPosition = curve.GetPosition(curveLength * percentage);

            points.Add(nextPosition);

            percentage += stepSize;
        }

        // The vertex count is set first so that every index passed to SetPosition is in range.
        renderer.SetVertexCount(points.Count);

        for (int i = 0; i < points.Count; i++)
        {
            renderer.SetPosition(i, points[i]);
        }
        points.Clear();

        return true;
    }
}
