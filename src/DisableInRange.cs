/*
 * Makes this UI element fully transparent whenever its own relative screen position falls inside
 * any registered rectangle, and fully opaque again once it leaves all of them. Transparency
 * changes only on the frame the in-range state flips.
 */
using UnityEngine;

using System.Collections.Generic;

/**
 * Disables UI elements if they are a set of ranges. 
 * Everything in a range is disabled.
 */
[RequireComponent(typeof(UIElement))]
public class DisableInRange : MonoBehaviour
{
    private UIElement _uiElement;

    private bool _isInRange;
    private List<Rect> _relativeScreenDisableRanges;
    private bool _isEnabled;
    private float _delayTime;

    public void Awake()
    {
        _relativeScreenDisableRanges = new List<Rect>();
        // The countdown is never reset, so it stays negative and the check runs on every frame.
        _delayTime = 0.0f;
    }
    
    private void Start()
    {
        // Starting as in range lets the immediate Update below restore opacity when the element
        // begins outside every range at zero transparency.
        _isInRange = true;
        _isEnabled = true;
        _uiElement = gameObject.GetComponent<UIElement>();
        Update();
    }

    public void AddRange(Rect range)
    {
        _relativeScreenDisableRanges.Add(range);
    }

    public void SetEnabled(bool enabled)
    {
        _isEnabled = enabled;
    }

    private void Update()
    {
        if (!_isEnabled)
        {
            return;
        }

        _delayTime -= Time.deltaTime;
        if (_delayTime > 0)
        {
            return;
        }

        bool inRange = false;
        Vector2 pos = _uiElement.GetRelativeScreenPosition();

        foreach (Rect range in _relativeScreenDisableRanges)
        {
            // Rect.Contains includes the minimum edges and excludes the maximum ones.
            if (range.Contains(pos))
            {
                inRange = true;
                break;
            }
        }

        if (inRange && !_isInRange)
        {

            if (_uiElement.GetTransparency() > 0.0f)
            {
                _uiElement.SetTransparency(0.0f);
            }
        }
        else if (!inRange && _isInRange)
        {
            if (_uiElement.GetTransparency() <= 0.0f)
            {
                _uiElement.SetTransparency(1.0f);
            }
        }

        _isInRange = inRange;
    }

}
