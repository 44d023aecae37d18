/*
 * Fades this HUD element out while the current player's on-screen position lies inside a
 * rectangle, and fades it back in once the player leaves. Every half second it maps the player's
 * world position to relative screen coordinates and drives the sibling IndirectFadeEffect.
 */
using UnityEngine;

/**
 * Disables HUDs over the player.
 */
[RequireComponent(typeof(IndirectFadeEffect))]
[RequireComponent(typeof(UIElement))]
public class DisableHUDOverPlayer : MonoBehaviour
{
    private bool _isInRange;
    private bool _isEnabled;
    /// <summary>
    /// Countdown in seconds: the player check runs only when it reaches zero and then restarts at
    /// 0.5, so the first check comes half a second after Awake.
    /// </summary>
    private float _delayTime;

    public Rect _relativeScreenDisableRange;

    private void Awake()
    {
        _delayTime = 0.5f;
    }
    
    private void Start()
    {
        _isInRange = false;
        _isEnabled = true;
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

        Vector2 playerPos = UICamera.GetInstance().ConvertFromGameToUIRelativeScreen(Camera.main, GameManager.GetCurrentPlayer().gameObject.transform.position, 1f);

        if (_relativeScreenDisableRange.Contains(playerPos))
        {
            IndirectFadeEffect indirectFadeEffect = this.gameObject.GetComponent<IndirectFadeEffect>();
            if (!indirectFadeEffect.IsActive() || !indirectFadeEffect.IsFadingOut())
            {
                indirectFadeEffect.StartFadeOut();
            }
            _isInRange = true;
            // This must come after StartFadeOut, which returns early while the gate is closed;
            // closing the gate keeps focus events from fading the element back in.
            indirectFadeEffect.SetCanBeActivated(false);
        }
        else if (_isInRange)
        {
            IndirectFadeEffect indirectFadeEffect = this.gameObject.GetComponent<IndirectFadeEffect>();
            // If no fade-out is running, _isInRange stays true and the restore is retried at the
            // next check.
            if (indirectFadeEffect.IsActive() && indirectFadeEffect.IsFadingOut())
            {
                _isInRange = false;
                indirectFadeEffect.SetCanBeActivated(true);
                indirectFadeEffect.StartFadeIn();
            }
        }

        _delayTime = 0.5f;
    }

}
