/*
 * Shakes the camera tagged MainCombatCamera by turning it away from the forward direction it had
 * at Start. Shake triggers random jitter that fades linearly to nothing over _magnitudeTime.
 */
using UnityEngine;

public class QuickCameraShake : MonoBehaviour 
{	
	public float _maxMagnitude;
	public float _magnitudeTime;
	private float _currentMagnitudeTime;
	
	private Vector3 _forward;
	private Camera combatCam;
		
	public void Start()
	{
		// Hopefully there's only one of these to make this less ugly
		combatCam = GameObject.FindGameObjectWithTag("MainCombatCamera").camera;
		
		_forward = combatCam.transform.forward;
		_currentMagnitudeTime = 0.0f;
	}
	
	public void Shake()
	{
		_currentMagnitudeTime = _magnitudeTime;
	}
	
	public void Update()
	{
		if (_currentMagnitudeTime < 0.0f || _maxMagnitude <= 0.0f)
		{
			return;
		}
		
		_currentMagnitudeTime -= Time.deltaTime;
		if (_currentMagnitudeTime < 0.0f)
		{
			_currentMagnitudeTime = 0.0f;
		}
		
		Vector3 offset = new Vector3(Random.value - Random.value, 0, Random.value - Random.value);
		// Each component of the jitter lies between -1 and 1. For example, with _maxMagnitude 0.5
		// and half of _magnitudeTime left, the jitter is scaled by 0.25 before the forward vector
		// is added.
		offset *= _maxMagnitude * (_currentMagnitudeTime / _magnitudeTime);
		
		offset += _forward;
		
		combatCam.transform.rotation = Quaternion.LookRotation(offset);
	}
}
