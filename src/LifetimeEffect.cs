/*
 * Shows a UIElement while its countdown lifetime is positive and hides it otherwise, and destroys
 * its GameObject when the countdown expires if _killWhenFinished is set.
 */
using UnityEngine;

/**
 * Used to have an items lifetime based on a timer.
 */
[AddComponentMenu("Combat/UI/Icon Effects/Lifetime")]
[RequireComponent(typeof(UIElement))]
public class LifetimeEffect : MonoBehaviour 
{
    public float _lifeTime;
    public bool _killWhenFinished = true;

    public void Start()
    {
        UpdateVisibility();
    }

    public void SetLifetime(float newLifetime)
    {
        _lifeTime = newLifetime;
        UpdateVisibility();
    }

    private void UpdateVisibility() 
    {
        UIElement icon = this.gameObject.GetComponent<UIElement>();
        if (icon == null)
        {
            return;
        }

        if (_lifeTime <= 0)
        {
            icon.Hide();
        }
        else
        {
            icon.Show();
        }
    }

    private void Update() 
    {
        // A lifetime already at or below zero is ignored here, so an element hidden from the start
        // is never destroyed; SetLifetime can later restart it.
        if (_lifeTime > 0)
        {
            _lifeTime -= Time.deltaTime;
            UpdateVisibility();
            if (_killWhenFinished && _lifeTime <= 0)
            {
                Destroy(this.gameObject);
            }
        }	
    }
}
