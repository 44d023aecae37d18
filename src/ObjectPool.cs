using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Use to cache objects that are taking up memory but are not needed currently.
/// Initialize with an object that you want to cache more copies of when the number
/// of copies you have is exhausted
/// </summary>
public class ObjectPool : MonoBehaviour
{
    // Prefab to copy
    private PoolableObject _base;

    // Stack that keeps track of available objects
    private Stack<PoolableObject> _availableObjects;
    
    // List of objects that are currently taken from this pool
    // so we can check to see when they are no longer in use
    // and move them to the available stack and free up memory
    private List<PoolableObject> _usedObjects;

    #region Creation

    /// <summary>
    /// The pool creates its own GameObject and by default survives scene loads. AddComponent runs
    /// Awake, so the collections exist before _base is set.
    /// </summary>
    public static ObjectPool CreatePool(PoolableObject baseObj,
                                        bool isPersistent = true)
    {
        GameObject poolObject = new GameObject("ObjectPool");
        ObjectPool pool = poolObject.AddComponent<ObjectPool>();

        if (null != pool)
        {
            if (isPersistent)
            {
                DontDestroyOnLoad(poolObject);
            }
            pool._base = baseObj;
        }
        else
        {
            Debug.LogError("Pool is null!");
        }
        
        return pool;
    }

    public void Awake()
    {
        _availableObjects = new Stack<PoolableObject>();
        _usedObjects = new List<PoolableObject>();
    }

    public void OnDestroy()
    {
        ClearAllObjects();
    }

    #endregion
    /// <summary>
    /// Gets called every frame.  Just check the list of used pool objects to see if any can be taken back
    /// </summary>
    public void Update()
    {
        //update our lists of objects
        List<PoolableObject> freeableObjs = null;
        // Freeable objects are collected first, because removing from _usedObjects while
        // enumerating it throws InvalidOperationException.
        foreach (PoolableObject obj in _usedObjects)
        {
            if (obj.IsFreeable())
            {
                if (null == freeableObjs)
                {
                    freeableObjs = new List<PoolableObject>();
                }
                freeableObjs.Add(obj);
            }
        }
        if (null != freeableObjs)
        {
            foreach (PoolableObject obj in freeableObjs)
            {
                _availableObjects.Push(obj);
                _usedObjects.Remove(obj);
            }
            freeableObjs.Clear();
        }
    }

    /// <summary>
    /// Objects come back only when Update finds them freeable, so a caller must keep IsFreeable
    /// false while it uses one. Pooled objects are reused most-recently-freed first; a new one is
    /// created only when none is free.
    /// </summary>
    public PoolableObject GetNextFree()
    {
        if (_availableObjects.Count > 0)
        {
            PoolableObject nextObj = _availableObjects.Pop();
            _usedObjects.Add(nextObj);
            return nextObj;
        }
        
        // We don't have any free ones so create one
        PoolableObject newObj = _base.Create();
        _usedObjects.Add(newObj);
        return newObj;
    }

    /// <summary>
    /// This deletes objects still held by callers as well. OnDestroy calls it, so destroying the
    /// pool deletes everything it handed out.
    /// </summary>
    public void ClearAllObjects()
    {
        foreach (PoolableObject obj in _availableObjects)
        {
            obj.Delete();
        }
        foreach (PoolableObject obj in _usedObjects)
        {
            obj.Delete();
        }
        _availableObjects.Clear();
        _usedObjects.Clear();
    }
}
