using UnityEngine;

/// <summary>
/// Parent for editor control point handles. It removes itself in play mode and when its owner no
/// longer exists.
/// </summary>
public class HolderObject : MonoBehaviour
{
    public GameObject owner;

    // Use this for initialization
    void Start()
    {
        if (Application.isPlaying)
        {
            Destroy(gameObject);
            return;
        }
    
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (owner == null)
        {
            Destroy(gameObject);
        }
	}
}
