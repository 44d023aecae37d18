using UnityEngine;

/// <summary>
/// This acts as an interface for hotspot destroying, but it needs to be a class for some reason for Unity's prefabs - it is attached to the
/// hotspot prefabs to handle destruction.
/// </summary>
public abstract class IHotspotDestroyer : MonoBehaviour
{
	/// <summary>
	/// Do something to 'destroy' the hotspot for example: issue an 'explosion'
	/// </summary>
	/// <param name="positionHit">Position the hotspot was swiped/destroyed at.</param>
	/// <param name="directionDestroyedFrom">Direction the hotspot was swiped from.</param>
	public virtual void DestroyHotspot(Vector3 positionHit, Vector2 directionDestroyedFrom)
	{
	}
}
