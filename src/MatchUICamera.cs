using UnityEngine;

/**
 * Fixes matching UI camera bounds depending on the UI manager match type 
 */
public class MatchUICamera : MonoBehaviour {
	
	/// <summary>
	/// Fits this camera to the UI manager's current fit once at start; later fit changes are not
	/// picked up.
	/// </summary>
	void Start () {
		Camera camera = gameObject.GetComponent<Camera>();
		UIManager.FitCamera(camera, UIManager.GetInstance().GetCurrentFit());
	}
}
