using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, Start and Update also run in the editor, so the child objects get
/// created while the map is being edited.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Region Map/Viewers/Region Viewer")]
[RequireComponent(typeof(Region))]
public class RegionViewer : MonoBehaviour {
	#region Private Variables
	private Region _region;
	#endregion

	#region Public Variables
	public Material _originalMaterial;
	private Texture _lastKnownTexture;
	public bool _updateManually;
	#endregion

	#region Unity Functions
	/// <summary>
	/// Use this for initialization of this component.
	/// </summary>
	private void Start () {
		// Get the region component on this object
		_region = gameObject.GetComponent<Region>();

		// Children are found by exact name, so renaming "Landmarks", "Paths" or "Junctions" in the
		// scene makes a second copy appear on the next Start.
		Transform landmarks = transform.FindChild("Landmarks");
		Transform paths = transform.FindChild("Paths");

		// If there's no landmarks child, create one.
		if (landmarks == null){
			GameObject landmarksObject = new GameObject();
			landmarksObject.name = "Landmarks";
			landmarksObject.transform.parent = transform;
			
			// The component is added only when it is missing, so running Start again on an
			// existing hierarchy adds no duplicates.
			landmarksObject.AddComponent<LandmarksEditor>();
		} else if (landmarks.gameObject.GetComponent<LandmarksEditor>() == null) {
			landmarks.gameObject.AddComponent<LandmarksEditor>();
		}

		// If there's no paths child, create one. It will have a junctions child too.
		if (paths == null) {
			GameObject pathsObject = new GameObject();
			pathsObject.name = "Paths";
			pathsObject.transform.parent = transform;
			
			pathsObject.AddComponent<PathsEditor>();

			GameObject junctionsObject = new GameObject();
			junctionsObject.name = "Junctions";
			junctionsObject.transform.parent = pathsObject.transform;

			junctionsObject.AddComponent<JunctionsEditor>();
		} else {
			if (paths.gameObject.GetComponent<PathsEditor>() == null) {
				paths.gameObject.AddComponent<PathsEditor>();
			}

			// "Junctions" always sits under "Paths", never directly under the region.
			Transform junctions = paths.FindChild("Junctions");

			// If there's no junctions child, create one.
			if (junctions == null) {
				GameObject junctionsObject = new GameObject();
				junctionsObject.name = "Junctions";
				junctionsObject.transform.parent = paths.transform;

				junctionsObject.AddComponent<JunctionsEditor>();
			} else if (junctions.gameObject.GetComponent<JunctionsEditor>() == null) {
				junctions.gameObject.AddComponent<JunctionsEditor>();
			}
		}

		// If there isn't an objects child, create one. Objects aren't levels though.
		Transform objects = transform.FindChild("Objects");
		
		if (objects == null) {
			GameObject objectsObject = new GameObject();
			objectsObject.name = "Objects";
			objectsObject.transform.parent = transform;
		}
	}

	/// <summary>
	/// Use this for frame update.
	/// </summary>
	private void Update () {
		// The texture is synced once before the play-mode check, so the first frame in play still
		// shows the region background.
		UpdateTexture(_region._regionBackground);
		
		if (Application.isPlaying) {
			// In play mode this viewer removes itself after one frame; it is meant for editor use.
			Destroy(this);
			return;
		}
	}
	#endregion

	#region Update Functions
	/// <summary>
	/// Updates the passed texture if it's new.
	/// </summary>
	/// <param name="newTexture">The new texture.</param>
	private void UpdateTexture(Texture newTexture) {
		// Also reapplies when the renderer's texture was changed elsewhere, or when
		// _updateManually is set from the inspector.
		if (_lastKnownTexture == null || _lastKnownTexture != newTexture || gameObject.renderer.material.mainTexture != newTexture || _updateManually) {
			_updateManually = false;

			_lastKnownTexture = newTexture;
			
			// A null background is remembered but never applied, so the renderer keeps its last
			// texture.
			if (_lastKnownTexture != null) {
				// The material is reset to _originalMaterial before the texture is set, so it must
				// be assigned or the texture goes onto a null material.
				gameObject.renderer.material = _originalMaterial;
				gameObject.renderer.material.mainTexture = _lastKnownTexture;
			}
		}
	}
	#endregion
}
