/*
 * Editor-only base for drawing a path curve and keeping one draggable ControlPoint handle per
 * entry in the LandmarkPath's _controlPoints. In play mode the component removes itself. In edit
 * mode, Update rebuilds the handles when their holder is gone or a rebuild is requested, then adds
 * or removes handles to match the point count, then calls RenderPath, which subclasses override to
 * draw. The handles are parented to one holder GameObject whose HolderObject points back at this
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(PathCurve))]
[RequireComponent(typeof(LandmarkPath))]
[ExecuteInEditMode]
public abstract class DebugPathCurveRenderer : MonoBehaviour
{
    /// <summary>
    /// Handle i sits on _path._controlPoints[i] and was set up with index i.
    /// </summary>
    private List<ControlPoint> _movablePoints;
    /// <summary>
    /// Parent of all handles. Update rebuilds everything whenever this is null.
    /// </summary>
    private GameObject controlPointHolder;

    protected LandmarkPath _path;

    /// <summary>
    /// Inspector toggle. The next edit-mode Update rebuilds the handles and sets it back to false.
    /// </summary>
    public bool _rebuildManually = false;

    /// <summary>
    /// Fraction of the curve length per sample, also passed to the curve's Reparameterize.
    /// </summary>
    public float stepSize = 0.01f;

    void Start()
    {
        // In play mode the component destroys itself before _path is set, so Update's body never
        // runs there.
        if (Application.isPlaying)
        {
            Destroy(this);
            return;
        }

        _path = gameObject.GetComponent<LandmarkPath>();
        SetupControlPoints();
    }

    public void OnDestroy()
    {
        // Removes the handles and their holder together with this component.
        RemoveMovable();
    }

    public void RemoveMovable()
    {
        if (_movablePoints != null)
        {
            foreach (ControlPoint control in _movablePoints)
            {
                if (control != null)
                {
                    DestroyImmediate(control.gameObject);
                }
            }
        }
        if (controlPointHolder != null)
        {
            DestroyImmediate(controlPointHolder);
        }
    }

    public void Update()
    {
        if (Application.isPlaying)
        {
            return;
        }
        
        if (controlPointHolder == null || _rebuildManually)
        {
            SetupControlPoints();
            _rebuildManually = false;
        }

        // Handles are neither synced nor drawn while either endpoint or the control point list is
        // missing.
        if (_path._startPoint == null || _path._endPoint == null || _path._controlPoints == null || _path._controlPoints.Count < 0)
        {
            return;
        }

        // Handles are matched to the point count before the path is drawn.
        UpdateControlPoints();
        RenderPath();
    }

    public void SetupControlPoints()
    {
        if (_movablePoints != null)
        {
            // RemoveMovable also destroys the holder, so the check below creates a fresh one.
            RemoveMovable();
        }

        PathCurve curve = gameObject.GetComponent<PathCurve>();
        // Setup runs before Reparameterize because the shown curves' Reparameterize reads the
        // point list that Setup builds.
        curve.Setup();
        curve.Reparameterize(stepSize);

        _movablePoints = new List<ControlPoint>();

        if (controlPointHolder == null)
        {
            controlPointHolder = new GameObject();
            // HolderObject destroys its own GameObject once owner becomes null, so the holder goes
            // away when this object is deleted.
            HolderObject holder = controlPointHolder.AddComponent<HolderObject>();
            holder.owner = gameObject;
            controlPointHolder.name = gameObject.name + "_controlPoints";
        }

        if (_path._controlPoints != null && _path._controlPoints.Count > 0)
        {
            for (int i = 0; i < _path._controlPoints.Count; i++)
            {
                GameObject controlPoint = (GameObject)Instantiate(AssetLoader.Load("RegionMap/ControlPoint", typeof(GameObject)));
                ControlPoint script = controlPoint.GetComponent<ControlPoint>();
                script.SetupControlPoint(_path, i);
                _movablePoints.Add(script);
                controlPoint.transform.parent = controlPointHolder.transform;
                controlPoint.transform.position = _path._controlPoints[i];
            }
        }
    }

    private void UpdateControlPoints()
    {
        if (_path._controlPoints == null || _path._controlPoints.Count < 0)
        {
            if (_movablePoints.Count > 0)
            {
                foreach (ControlPoint point in _movablePoints)
                {
                    Destroy(point.gameObject);

                }
                _movablePoints.Clear();
            }
        }
        else if (_path._controlPoints.Count > _movablePoints.Count)
        {
            // New handles are placed on their control points, as SetupControlPoints does.
            for (int i = _movablePoints.Count; i < _path._controlPoints.Count; i++)
            {
                GameObject controlPoint = (GameObject)Instantiate(AssetLoader.Load("RegionMap/ControlPoint", typeof(GameObject)));
                ControlPoint script = controlPoint.GetComponent<ControlPoint>();
                script.SetupControlPoint(_path, i);
                _movablePoints.Add(script);
                controlPoint.transform.parent = controlPointHolder.transform;
                controlPoint.transform.position = _path._controlPoints[i];
            }
        }
        else if (_movablePoints.Count > _path._controlPoints.Count)
        {
            // Surplus handles are removed from the end. For example, with 5 handles and 3 points,
            // indices 4 and 3 are destroyed.
            for (int i = _movablePoints.Count - 1; i > _path._controlPoints.Count - 1; i--)
            {
                DestroyImmediate(_movablePoints[i].gameObject);
                _movablePoints.RemoveAt(i);
            }
        }
    }

    public virtual bool RenderPath()
    {
        return false;
    }
}
