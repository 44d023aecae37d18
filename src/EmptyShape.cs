/*
 * Returns a HotspotContainer with no hotspots, set up with false, and keeps it in _container.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Shapes/EmptyShape")]
public class EmptyShape : IHotspotShape
{
	private HotspotContainer _container;
	
	public override HotspotContainer ExtractHotspotShape( BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs )
	{
		List< Hotspot > hotspots = new List< Hotspot >();
		
		_container = gameObject.AddComponent< HotspotContainer >();
		_container.Setup( hotspots, false );
		
		return _container;
	}
}
