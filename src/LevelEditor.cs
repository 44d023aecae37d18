/*
 * Edit-mode tool: ticking _addLevel makes the next Update instantiate the RegionMap/MazeLevel
 * prefab as a child of this object and clear the flag. In play mode the component removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Region Map/Editor/Levels Editor")]
public class LevelEditor : MonoBehaviour
{
    public bool _addLevel = false;

    public LevelEditor()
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
        if (_addLevel)
        {
            GameObject level;

            level = (GameObject)Instantiate(AssetLoader.Load("RegionMap/MazeLevel", typeof(GameObject)));
            level.transform.parent = gameObject.transform;

            _addLevel = false;
        }
    }
}
