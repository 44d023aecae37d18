/*
 * Edit-mode tool: ticking _addPath instantiates the RegionMap/LandmarkPath prefab under this
 * object, clears the flag, and attaches the curve shape chosen by _curveType. In play mode the
 * component removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Region Map/Editor/Paths Editor")]
public class PathsEditor : MonoBehaviour
{
    public bool _addPath = false;
    public CurveType _curveType;

    public PathsEditor()
    {

    }
    // Use this for initialization
    void Start()
    {
        if (Application.isPlaying)
        {
            Destroy(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_addPath)
        {
            GameObject path;

            path = (GameObject)Instantiate(AssetLoader.Load("RegionMap/LandmarkPath", typeof(GameObject)));
            path.transform.parent = gameObject.transform;

            _addPath = false;

            // add curve to path
            AddCurve(path);
        }
    }

    void AddCurve(GameObject path)
    {
        // Both LaGrange and FlippedLaGrange also get a DebugLineCurveRenderer for editor drawing.
        // Any other CurveType value adds no components, so the new path has no curve.
        switch (_curveType)
        {
            case CurveType.LaGrange:
                path.AddComponent<LaGrangeCurve>();
                path.AddComponent<DebugLineCurveRenderer>();
                break;

            case CurveType.FlippedLaGrange:
                path.AddComponent<FlippedLaGrangeCurve>();
                path.AddComponent<DebugLineCurveRenderer>();
                break;
        }
    }
}
