using UnityEngine;

[AddComponentMenu("UI/Letterboxer")]
public class Letterboxer : MonoBehaviour 
{
	void Start () 
	{
		// calculate the ratio of our expected aspect to the current aspect
 		float expectedAspect = UIManager.EXPECTED_ASPECT;
 		float currentAspect = (float)Screen.width / Screen.height;
 		
 		// This is the inverse of the camera factor, e.g. 16:9 (1.778) over 1.6 gives about 1.11,
 		// widening the quad.
 		float multipleFactor = currentAspect / expectedAspect;

        // scale us by this amount
        // the y-scale is 1 (because it spans the height). We want to extend the x-scale of the control quad by this amount
        gameObject.transform.localScale = new Vector3(multipleFactor * gameObject.transform.localScale.x, 1, multipleFactor * gameObject.transform.localScale.z);

        // Destroy this letterboxer
        Destroy(this);
	}

	void Update () 
	{
	}
}
