/*
 * Pool entry backed by a ScriptableObject. Create clones this instance into a new copy marked not
 * freed, Delete destroys the instance, and Free and Reset set the flag that IsFreeable reports.
 */
using UnityEngine;

public class ScriptableObjectPoolable : ScriptableObject, PoolableObject
{
    private bool _hasBeenFreed;

    public virtual PoolableObject Create()
    {
        ScriptableObjectPoolable newObject = (ScriptableObjectPoolable) Instantiate(this);
        newObject._hasBeenFreed = false;
        return newObject;
    }

    public virtual void Delete()
    {
        Destroy(this);
    }

    // we don't really need these below
    public virtual void Free()
    {
        _hasBeenFreed = true;
    }

    public virtual void Reset()
    {
        _hasBeenFreed = false;
    }

    public virtual bool IsFreeable()
    {
        return _hasBeenFreed;
    }
}
