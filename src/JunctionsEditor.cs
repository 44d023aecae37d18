/*
 * Edit-mode tool: ticking _addJunction makes the next Update instantiate the
 * RegionMap/JunctionObject prefab as a child of this object and clear the flag. In play mode the
 * component removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Region Map/Editor/Junctions Editor")]
public class JunctionsEditor : MonoBehaviour
{
    public bool _addJunction = false;

    public JunctionsEditor()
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
        if (_addJunction)
        {
            GameObject junction;

            junction = (GameObject)Instantiate(AssetLoader.Load("RegionMap/JunctionObject", typeof(GameObject)));
            junction.transform.parent = gameObject.transform;

            _addJunction = false;
        }
    }
}
