using UnityEngine;

/// <summary>
/// Also runs in the editor, so scene holders are removed when a scene opens, not only in play.
/// </summary>
[ExecuteInEditMode]
public class DebugCleanup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		HolderObject[] holders = FindObjectsOfType(typeof(HolderObject)) as HolderObject[];
		
		foreach(HolderObject holder in holders)
		{
			DestroyImmediate(holder.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
