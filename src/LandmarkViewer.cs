using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Region Map/Viewers/Landmark Viewer")]
[RequireComponent (typeof(Landmark))]
public class LandmarkViewer : MonoBehaviour {
	
	private Landmark _landmark; //pointer to a landmark
    public Material _originalMaterial;
    private Texture _lastKnownTexture;
	
    private Vector3 _lastKnownEntrance;
	
    /// <summary>
    /// If true, update manually.  If false, deleted at update
    /// </summary>
    public bool _updateManually;
	
    public InterestObject _entrancePoint; //pointer to the landmark's entrance interest object.
	
	// Use this for initialization
	void Start () {
        _landmark = gameObject.GetComponent<Landmark>();
		
		_originalMaterial = (Material)AssetLoader.Load("Materials/UI3DIconMaterial", typeof(Material));
    }

    //updates the viewer based on current state - called in start() when project is ran, but
    //also on update when editing the scene
    void Update()
    {
        // Runs once in play before the viewer destroys itself, so entrance and start position are
        // still synced at startup.
        UpdateTexture(_landmark._landmarkIcon);
        UpdateEntrance();
        UpdateLandmark();
	
		
		// reset our "check", so we only update manually
        _updateManually = false;
		
		if(Application.isPlaying)
		{
			Destroy(this);
			return;
		}
    }

    void UpdateTexture(Texture newTexture)
    {
		// The icon texture is ignored; the landmark's own renderer is always hidden.
		gameObject.renderer.enabled = false;
    }

    
    void UpdateEntrance()
    {
        Vector3 viewerSpot = gameObject.transform.position;
        viewerSpot.y = Region.OBJECT_HEIGHT;
        transform.position = viewerSpot;
		
		// make sure the landmark is named correctly.
		if(_landmark._landmarkName == string.Empty)
		{
			// The object name follows _landmarkName, with a fixed name for blank landmarks.
			_landmark.gameObject.name = "BlankLandmark";
		}
		else if(_landmark.gameObject.name != _landmark._landmarkName)
		{
			_landmark.gameObject.name = _landmark._landmarkName;
		}
		
        if (_entrancePoint != null)
        {
            _landmark.SetEntrancePosition(_entrancePoint.transform.position);

            // The entrance is kept as a sibling of the landmark, not its child.
            if (_entrancePoint.transform.parent != _landmark.transform.parent)
            {
                _entrancePoint.transform.parent = _landmark.transform.parent;
            }

            if (_landmark._landmarkName == string.Empty)
            {
                _entrancePoint.gameObject.name = "BlankLandmark_entrance";
            }
            else if (!_entrancePoint.gameObject.name.Equals(_landmark._landmarkName + "_entrance"))
            {
                _entrancePoint.gameObject.name = _landmark._landmarkName + "_entrance";
            }
			
			Debug.DrawLine(_landmark.transform.position, _entrancePoint.transform.position, Color.cyan);
        }
        else
        {
			// With no entrance assigned, one is created at the landmark's stored entrance
			// position.
			GameObject spot = (GameObject)Instantiate(AssetLoader.Load("RegionMap/InterestObject", typeof(GameObject)));
			
            Vector3 pos = _landmark.GetEntrancePosition();
            pos.y = Region.OBJECT_HEIGHT;
			
			// name it appropriately
			if(_landmark._landmarkName == string.Empty)
			{
				spot.name = "BlankLandmark_entrance";
			}
			else
			{
				spot.name = _landmark._landmarkName + "_entrance";
			}
			
			spot.transform.position = pos;
			
			_entrancePoint = spot.GetComponent<InterestObject>();
			
			
			// if the point could not be configured correctly
			if(_entrancePoint == null)
			{
				Debug.LogWarning("Entrance point is still null");
				return;
			}
			
			_entrancePoint.transform.parent = _landmark.transform.parent;
        }
    }
	
	/// <summary>
	/// Updates the landmark.
	/// </summary>
    void UpdateLandmark()
    {
        // The landmark's start position always follows its transform.
        _landmark.SetStartPosition(_landmark.gameObject.transform.position);
    }
}
