/*
 * A base component for one-shot or repeating effects. Unity's Start, Update and OnDestroy can each
 * trigger it, depending on the public flags, and every trigger goes through PerformEffect.
 * PerformEffect stores whatever DoEffect returns as the fired flag. That flag both blocks repeat
 * firing of one-time effects and arms the self-destroy check in Update.
 */
using UnityEngine;

public abstract class Effect : MonoBehaviour
{
    public bool _fireOnStart = true;
    public bool _fireOnUpdate = false;
    public float _timeDelay = 0;
    public bool _fireOnDestroy = false;
    public bool _oneTimeEffect = true;
    public float _lifetime = 0;
    private float _currentDelay;
    private float _currentLifetime;
    private bool _firedAlready = false;

    private void Start()
    {
        _firedAlready = false;
        _currentDelay = _timeDelay;
        _currentLifetime = _lifetime;
        if (_fireOnStart)
        {
            PerformEffect();
        }
    }

    private void Update()
    {
        // Lifetime only counts down while positive, so the default of 0 means a one-time effect
        // that fired is destroyed on the very next Update.
        if (_currentLifetime > 0)
        {
            _currentLifetime -= Time.deltaTime;
        }
        if (_firedAlready && _oneTimeEffect && _currentLifetime <= 0)
        {
            Destroy(gameObject);
        }
        if (_fireOnUpdate)
        {
            // The delay runs down once. After that, PerformEffect is called every frame, and for
            // one-time effects it is blocked after the first success.
            if (_currentDelay > 0)
            {
                _currentDelay -= Time.deltaTime;
                if (_currentDelay < 0)
                {
                    _currentDelay = 0;
                }
            }
            if (_currentDelay <= 0)
            {
                PerformEffect();
            }
        }
    }

    private void OnDestroy()
    {
        if (_fireOnDestroy)
        {
            PerformEffect();
        }
    }

    public virtual void PerformEffect()
    {
        if (_firedAlready && _oneTimeEffect)
        {
            return;
        }
        // The base DoEffect returns false, so an effect that does not override it never counts as
        // fired and is never destroyed by Update.
        _firedAlready = DoEffect();
    }

    protected virtual bool DoEffect()
    {
        return false;
    }
}
