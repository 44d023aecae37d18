using UnityEngine;

/**
 * Used to make an object scale up the down over and over again
 */
[AddComponentMenu("Region Map/Landmark Effects/Grow n Shrink")]
public class GrowNShrink : LandmarkEffect
{
    public float _growRate = 5.0f;
    public float _maxScale = 0.5f;

    /* remember original scale to make sure we dont break anything later */
    private Vector3 _originalScale;

    /* angle for shrinking and growing */
    private float _shrinkAngle;

    /* is this effect being used */
    private bool _isEnabled;

    void Awake() 
    {
        _originalScale = gameObject.transform.localScale;
        // Mathf.Cos takes radians, so the angle is taken modulo 360 radians; the scale factor cos
        // plus one over two stays between 0 and 1.
        _shrinkAngle = 180.0f;
        _isEnabled = false;
    }

    private void Update()
    {
        if (!_isEnabled)
        {
            return;
        }

        _shrinkAngle += _growRate * Time.deltaTime;
        _shrinkAngle %= 360.0f;

        float scale = Mathf.Cos(_shrinkAngle) + 1.0f;
        scale *= 0.5f;

        // X and Z grow by up to _maxScale of the original, e.g. 0.5 makes them 1.5 times larger; Y
        // is set to 1.
        gameObject.transform.localScale = new Vector3(_originalScale.x + (_originalScale.x * (_maxScale * scale)), 1.0f, _originalScale.z + (_originalScale.z * (_maxScale * scale)));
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
