using UnityEngine;

/// <summary>
/// Empty component with no behaviour in either callback.
/// </summary>
public class StyleManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
