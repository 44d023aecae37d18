using UnityEngine;

[AddComponentMenu("General/Effects/Delete No Sound")]
public class DeleteWhenNoSound : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Delete self when not playing any sound
		if (gameObject.audio == null || !gameObject.audio.isPlaying)
        {
			Destroy(gameObject);
        }
	}
}
