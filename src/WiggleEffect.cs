/*
 * Oscillates the object's local z position as a sine wave around _originalZ minus _offset, and
 * restores the original z when destroyed.
 */
using UnityEngine;

/**
 * Simple class that makes an object wiggle
 */
public class WiggleEffect : MonoBehaviour
{
    public float _offset;
    public float _amplitude;
    public float _speed;

    public float _originalZ;
    private float currentZOffset;
    private float elapsedTime;

    /* direction to wiggle */
    private bool _down;

    private void Start()
    {
        elapsedTime = 0f;
        _originalZ = transform.localPosition.z;
    }

    private void Update()
    {
        // The sine is sampled before time advances, so the first frame sits at zero; _speed is in
        // radians per second and _amplitude is the peak offset.
        currentZOffset = _amplitude * Mathf.Sin(elapsedTime * _speed);
        elapsedTime += Time.deltaTime;

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _originalZ - _offset + currentZOffset);
    }

    private void OnDestroy()
    {
         transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _originalZ);
    }
}
