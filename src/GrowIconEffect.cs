/*
 * Pulses an object's uniform scale linearly between its starting x scale and that value plus
 * _maxSize, at _growRate units per second; a rate of zero or less stops it.
 */
using UnityEngine;

/**
 * Icon that grows and shrinks back and forth.
 */
[AddComponentMenu("Combat/UI/Icon Effects/Grow")]
public class GrowIconEffect : MonoBehaviour
{
    public float _growRate;

    public float _maxSize;
    public float _startSize;

    private float _currentSize;

    private bool _shrinking;

    public void Start()
    {
        _startSize = gameObject.transform.localScale.x;
        _currentSize = _startSize;
        // Turns the inspector value into an absolute limit: a start scale of 1 and _maxSize of 0.5
        // give a range of 1 to 1.5.
        _maxSize = _startSize + _maxSize;
    }

    private void Update()
    {
        if (_growRate <= 0)
        {
            return;
        }

        if (_currentSize >= _maxSize)
        {
            _shrinking = true;
        }

        if (_currentSize <= _startSize)
        {
            _shrinking = false;
        }

        if (_shrinking)
        {
            _currentSize -= _growRate * Time.deltaTime;
        }
        else
        {
            _currentSize += _growRate * Time.deltaTime;
        }

        gameObject.transform.localScale = new Vector3(_currentSize, _currentSize, _currentSize);
    }
}
