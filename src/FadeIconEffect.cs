/*
 * Fades a UI3DIcon's transparency linearly in or out over _fadeTime seconds, then raises
 * FadeFinishedCallback and optionally removes the icon. A countdown from _fadeTime to zero drives
 * the alpha, and Reset restarts it with a new duration.
 */
using UnityEngine;

/**
 * Used to either fade in or out of an icon.
 */
[AddComponentMenu("Combat/UI/Icon Effects/Fade")]
[RequireComponent(typeof(UI3DIcon))]
public class FadeIconEffect : MonoBehaviour
{
    public delegate void FadeFinishedHandler(UI3DIcon icon);
    public event FadeFinishedHandler FadeFinishedCallback;

    public float _fadeTime;
    public bool _destroyWhenFinished = true;

    private float _currentTime;
    private float alphaLevel;
    public bool fadeIn;

    private UI3DIcon _icon;

    public void Start()
    {
        alphaLevel = 1.0f;
        _currentTime = _fadeTime;

        _icon = gameObject.GetComponent<UI3DIcon>();
    }

    public void Reset(float fadeTime)
    {
        // Fetches the icon itself so Reset works even if Start has not run yet.
        _icon = gameObject.GetComponent<UI3DIcon>();
        alphaLevel = 1.0f;
        _fadeTime = fadeTime;
        _currentTime = fadeTime;
    }

    private void Update()
    {
        // Once the countdown passes zero this returns early, so the finish callback and the
        // destruction happen only once.
        if (_currentTime <= 0 || _fadeTime <= 0)
        {
            return;
        }

        _currentTime -= Time.deltaTime;

        if (fadeIn)
        {
            // With _fadeTime 2 and 0.5 s elapsed, _currentTime is 1.5, so alpha is 0.25 here and
            // 0.75 when fading out.
            alphaLevel = 1.0f - _currentTime / _fadeTime;
            if (alphaLevel > 1)
            {
                if (FadeFinishedCallback != null)
                {
                    FadeFinishedCallback(_icon);
                }
                if (_destroyWhenFinished)
                {
                    Destroy(this.gameObject);
                }
            }
        }
        else
        {
            alphaLevel = _currentTime / _fadeTime;

            if (alphaLevel < 0)
            {
                alphaLevel = 0;
                if (FadeFinishedCallback != null)
                {
                    FadeFinishedCallback(_icon);
                }
                if (_destroyWhenFinished)
                {
                    _icon.DestroyElement();
                }

            }
        }

        _icon.SetTransparency(alphaLevel);
    }
}
