/*
 * Edit-mode tool: ticking _addLandmark makes the next Update instantiate the
 * RegionMap/LandmarkObject prefab as a child of this object and then clear the flag. In play mode
 * the component removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Region Map/Editor/Landmarks Editor")]
public class LandmarksEditor : MonoBehaviour
{
    public bool _addLandmark = false;

    public LandmarksEditor()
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
        if (_addLandmark)
        {

            GameObject landmarkObject;
            
            landmarkObject = (GameObject)Instantiate(AssetLoader.Load("RegionMap/LandmarkObject", typeof(GameObject)));
            landmarkObject.transform.parent = gameObject.transform;

            _addLandmark = false;
        }
    }
}
