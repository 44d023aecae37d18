/*
 * Base ScriptableObjects for loading or saving a GameObject; both default methods do nothing.
 */
using UnityEngine;

public abstract class GameObjectLoader : ScriptableObject
{
	public virtual void LoadObject (GameObject objectToLoad)
	{
	}
}

public abstract class GameObjectSaver : ScriptableObject
{
	public virtual void SaveObject (GameObject objectToSave)
	{
	}
}
