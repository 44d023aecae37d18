/*
 * Fades its UIElement towards _minFadeLevel when the element is indirectly focused, and back to
 * full opacity on mouse-up or unfocus. It registers as the element's listener on enable, tracks
 * fade time in _currentFade and maps that to transparency each frame. A gate set through
 * SetCanBeActivated lets another component block both fade starts.
 */
using UnityEngine;

/**
 * Effect to make up and down make their target fade in and out.
 */
[AddComponentMenu("Combat/UI/Icon Effects/Indirect Fade")]
[RequireComponent(typeof(UIElement))]
public class IndirectFadeEffect : MonoBehaviour, IUIHandler {
    public float _timeToFade = 0.1f;
    public float _minFadeLevel;

    /// <summary>
    /// Fade progress in seconds; transparency is this value divided by _timeToFade.
    /// </summary>
    private float _currentFade;
    private bool _fadeOut;
    private bool _isActive;
    private bool _canBeActivated;

    public void Init()
    {
    }

    public void OnEnable()
    {
        UIElement target = gameObject.GetComponent<UIElement>();
        if (target == null)
        {
            return;
        }
        _canBeActivated = true;
        target.SetCanBeHit(true);
        target.AddListener(this);
        StartFadeIn();
    }

    public void OnDestroy()
    {
        UIElement target = gameObject.GetComponent<UIElement>();
        if (target == null)
        {
            return;
        }
        target.RemoveListener(this);
    }

    public void SetCanBeActivated(bool activate)
    {
        _canBeActivated = activate;
    }

    public void StartFadeOut()
    {
        if (!_canBeActivated)
        {
            return;
        }

        UIElement target = gameObject.GetComponent<UIElement>();
        if (target == null)
        {
            return;
        }

        // This is set before the early return, so the faded element stops consuming events even
        // when it is already at or below the minimum.
        target.SetConsumesEvents(false);
        if (target.GetTransparency() <= _minFadeLevel)
        {
            return;
        }

        // Seeding from the current transparency resumes mid-fade: with _timeToFade 0.1 and
        // transparency 0.6 this is 0.06, so the fade-out takes 0.06 s.
        _currentFade = _timeToFade * target.GetTransparency();
        _fadeOut = true;
        _isActive = true;
    }

    public void StartFadeIn()
    {
        if (!_canBeActivated)
        {
            return;
        }

        UIElement target = gameObject.GetComponent<UIElement>();
        if (target == null)
        {
            return;
        }

        target.SetConsumesEvents(true);
        if (target.GetTransparency() >= 1.0f)
        {
            return;
        }
        _currentFade = _timeToFade * target.GetTransparency();
        _fadeOut = false;
        _isActive = true;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public bool IsFadingOut()
    {
        return _fadeOut;
    }

    public void Update()
    {
        // _isActive is never cleared, so after the first fade this keeps writing the target's
        // transparency every frame.
        if (!_isActive)
        {
            return;
        }

        UIElement target = gameObject.GetComponent<UIElement>();
        if (_fadeOut)
        {
            if (_currentFade > 0.0f)
            {
                _currentFade -= Time.deltaTime;
            }
        }
        else
        {
            if (_currentFade < _timeToFade)
            {
                _currentFade += Time.deltaTime;
            }
        }
        float currentTransparency = _currentFade / _timeToFade;
        // Clamping from below stops a fade-out at the minimum level even when _currentFade dips
        // under zero.
        if (currentTransparency < _minFadeLevel)
        {
            currentTransparency = _minFadeLevel;
        }
        target.SetTransparency(currentTransparency);
    }

    public bool HandleUIEvent(UIEvent e)
    {
        switch (e.GetEventType())
        {
            case UIEventType.IndirectlyFocused:
                StartFadeOut();
                break;
            case UIEventType.MouseUp:
            case UIEventType.Unfocused:
                StartFadeIn();
                break;
        }
        return false;
    }
}
