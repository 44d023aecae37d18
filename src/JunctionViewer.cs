using UnityEngine;

[AddComponentMenu("Region Map/Viewers/Junction Viewer")]
[ExecuteInEditMode]
[RequireComponent (typeof(PathEndpoint))]
public class JunctionViewer : MonoBehaviour {
	
	
    //updates the viewer based on current state - called in start() when projcet is ran, but
    //also on update when editing the scene
	public void Start() {
        // look for junction mesh
        Transform subObject = transform.FindChild("JunctionMesh");
		
		// The mesh is only for editing; in play it is removed with the viewer.
		if(Application.isPlaying)
		{
			if(subObject != null)
			{
				Destroy(subObject.gameObject);
			}
			
			Destroy(this);
			
			return;
		}
		
        // Creates the mesh only once; the fixed child name lets later calls find it.
        if (subObject == null) {
			
			GameObject junction = (GameObject)Instantiate(AssetLoader.Load("RegionMap/JunctionMesh", typeof(GameObject)));
            junction.name = "JunctionMesh";
            junction.transform.parent = transform;
        }
    }
	
	
	public void Update()
    {
        UpdatePosition();
    }
	
	/// <summary>
	/// Updates the position.
	/// </summary>
    public void UpdatePosition() {
        //modify transforms to make sure they're where we want
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, Region.OBJECT_HEIGHT, gameObject.transform.position.z);

    }
}
