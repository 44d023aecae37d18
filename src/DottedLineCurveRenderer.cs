/*
 * Dotted-line renderer option that needs no setup, draws nothing and always reports success.
 */
using UnityEngine;

[RequireComponent(typeof(PathCurve))]
[AddComponentMenu("Region Map/Curves/Renderers/Dotted Line")]
public class DottedLineCurveRenderer : PathCurveRenderer
{
    protected override void DoSetup()
    {

    }

    public override bool RenderPath()
    {
        return true;
    }
}
