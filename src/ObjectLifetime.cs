using System;
using UnityEngine;

// Relatively simple, just removes itself after a lifetime
[AddComponentMenu("General/Effects/Object Lifetime")]
public class ObjectLifetime : MonoBehaviour
{
    public float _lifeTime;
    public bool _killWhenFinished = true;
    
    // Use this for initialization
    public void Start()
    {
    
    }
    
    public void SetLifetime(float newLifetime)
    {
        _lifeTime = newLifetime;
    }
    
    // Decrement lifetime, and delete self when needed
    private void Update()
    {
        // Do nothing for infinite lifetime
        if (_lifeTime <= 0)
            return;
        
        _lifeTime -= Time.deltaTime;
        // With _killWhenFinished false the count still runs down, and once it reaches zero or
        // below Update returns early.
        if (_killWhenFinished && _lifeTime <= 0.0f)
            Destroy(gameObject);
    }
}
