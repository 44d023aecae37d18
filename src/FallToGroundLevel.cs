using UnityEngine;

[AddComponentMenu("General/Effects/Fall")]
public class FallToGroundLevel : MonoBehaviour
{
	public float _fallRate;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Set self to fall by a small rate
		Vector3 currentPosition = gameObject.transform.position;
		// Fall speed is in units per second; at a rate of 2 and 0.5 s the object drops 1 unit,
		// then clamps at y = 0.
		currentPosition.y -= Time.deltaTime * _fallRate;
		
		// If below ground limit, reset to ground																			
		if (currentPosition.y < 0.0f)
			currentPosition.y = 0.0f;
		gameObject.transform.position = currentPosition;
	}
}
