using UnityEngine;

/// <summary>
/// Arrangement of a group of hotspots.
/// </summary>
public abstract class IHotspotShape : MonoBehaviour
{
	/// <summary>
	/// Calculates the container of hotspots that the shape is. This may contain one or more hotspots based on the implementation.
	/// </summary>
	/// <returns></returns>
	public virtual HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
	{
		// The base shape makes no hotspots; callers have to handle a null container.
		return null;
	}
}
