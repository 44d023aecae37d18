using UnityEngine;

[AddComponentMenu("UI/Camera Letterboxer")]
[RequireComponent(typeof(Camera))]
public class CameraLetterboxer : MonoBehaviour 
{
 	/// <summary>
 	/// Runs once in Awake and then removes itself, so the adjustment is not repeated if the screen
 	/// changes later.
 	/// </summary>
 	void Awake()
 	{
 		// get camera
 		Camera c = gameObject.GetComponent<Camera>();
 		
 		// calculate the ratio of our expected aspect to the current aspect
 		float expectedAspect = UIManager.EXPECTED_ASPECT;
 		float currentAspect = (float)Screen.width / Screen.height;
 		
 		// For example, an expected aspect of 1.6 on a 4:3 screen (about 1.333) gives a factor of
 		// 1.2, so the view grows 20% taller and the wider layout stays visible.
 		float multipleFactor = expectedAspect / currentAspect;

        UICamera cam = gameObject.GetComponent<UICamera>();
        if (cam != null)
        {
            cam.SetOriginalOrthographicSize(c.orthographicSize);
        }

 		// scale the camera's orthographic size by this ratio
 		c.orthographicSize *= multipleFactor;
 		
 		// destroy this letterboxer
 		Destroy(this);
 		
 	}
}
