using UnityEngine;

public class VibrateController : MonoBehaviour {

	public float _vibrateFrequency = 1.0f;
	private float _currentTime = 0.0f;
	
	// Use this for initialization
	void Start () 
    {
		Reset();
	}
	
	public void Reset()
	{
		// The timer counts down from the frequency and then restarts; nothing else happens when it
		// wraps.
		_currentTime = _vibrateFrequency;
	}
	
	// Update is called once per frame
	void Update () 
    {
		_currentTime -= Time.deltaTime;
		if ( _currentTime <= 0.0f )
		{
			Reset();
		}
	}
}
