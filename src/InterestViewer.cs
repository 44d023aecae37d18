using UnityEngine;

/// <summary>
/// Editor-only helper: in play mode it removes its renderer and itself.
/// </summary>
[AddComponentMenu("Region Map/Viewers/Interest Viewer")]
[ExecuteInEditMode]
[RequireComponent(typeof(InterestObject))]
public class InterestViewer : MonoBehaviour
{
	// retrieved component
	private InterestObject _interestPoint;
	private Texture _lastKnownTexture;
	
	public Material _originalMaterial;

    /// <summary>
    /// If true, update manually.  If false, deleted at update
    /// </summary>
    public bool _updateManually;
	
	// Use this for initialization
	void Start ()
	{
		if(Application.isPlaying)
		{
			if(gameObject.renderer)
			{
				if(gameObject.renderer.material)
				{
					// The instanced material is destroyed first, then the renderer, so neither
					// outlives the viewer.
					Destroy(gameObject.renderer.material);
				}
				
				Destroy(gameObject.renderer);
			}
			
			Destroy(this);
			
			return;
		}
		
		_interestPoint = gameObject.GetComponent<InterestObject>();
		_originalMaterial = (Material)AssetLoader.Load("Materials/UI3DIconMaterial", typeof(Material));
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_interestPoint == null)
		{
			return;
		}
		
		UpdateTexture(_interestPoint._interestIcon);
		UpdatePosition();
	}

	/// <summary>
	/// Updates the texture.
	/// </summary>
	/// <param name='newTexture'>
	/// The new texture to replace with.
	/// </param>
	void UpdateTexture(Texture newTexture)
	{
		// Reapplies the icon if it changed, if the renderer's texture drifted, or on request.
		if(_lastKnownTexture == null || _lastKnownTexture != newTexture || 
			gameObject.renderer.material.mainTexture != newTexture || 
			_updateManually)
		{
            _updateManually = false;
            _lastKnownTexture = newTexture;

			if(_lastKnownTexture != null)
			{
				if(_originalMaterial == null)
				{
					Debug.LogWarning("No material created");
				}
				
				// The material is assigned even when null, after the warning.
				gameObject.renderer.material = _originalMaterial;
				gameObject.renderer.material.mainTexture = _lastKnownTexture;
			}
		}
	}

	/// <summary>
	/// Updates the position.
	/// </summary>
	public void UpdatePosition()
	{
		// Keeps the icon at the shared object height while x and z stay free.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, Region.OBJECT_HEIGHT, gameObject.transform.position.z);
	}
}
