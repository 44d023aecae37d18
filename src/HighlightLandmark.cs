/*
 * While enabled, pulses a landmark's x and z scale between its original scale and (1 + _maxScale)
 * times it, keeping y at 1. When disabled it keeps the last scale.
 */
using UnityEngine;

[AddComponentMenu("Region Map/Effects/Grow n Shrink")]
public class HighlightLandmark : LandmarkEffect
{
	public float _maxScale = 0.5f;
	public float _growRate = 5.0f;
	private Vector3 _originalScale;
	private float _shrinkAngle;
	private bool _isEnabled;

	void Awake()
	{
		_originalScale = this.gameObject.transform.localScale;
		_shrinkAngle = 180.0f;
		_isEnabled = false;
	}

	void Update()
	{
		if(!_isEnabled)
			return;

		// shrink calculations
		_shrinkAngle += _growRate * Time.deltaTime;
		_shrinkAngle %= 360.0f;

		// Shifting the cosine into 0..2 and halving gives 0..1; at 1 with _maxScale 0.5 the x and
		// z scale is 1.5 times the original.
		float cosValue = Mathf.Cos(_shrinkAngle) + 1;
		cosValue *= 0.5f;

		this.gameObject.transform.localScale = new Vector3(_originalScale.x + _originalScale.x * (_maxScale * cosValue), 
		                                                   1.0f, 
		                                                   _originalScale.z + _originalScale.z * (_maxScale * cosValue));
	}

	protected override void EnableLandmark()
	{
		_isEnabled = true;
	}

	protected override void DisableLandmark()
	{
		_isEnabled = false;	
	}
}
