using UnityEngine;

/// <summary>
/// Puts a single boss hotspot on the object carrying _itemTag.
/// </summary>
[AddComponentMenu("Combat/Hotspot/Shapes/Boss Item Shape")]
public class BossItemShape : IHotspotShape
{
	// Tag name for where the hotspot should be attached
	public string _itemTag;

	public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
	{
		// Create the hotspot, hopefully one that looks nice
		GameObject hotspotObject = (GameObject)Object.Instantiate(AssetLoader.Load("Combat/Hotspots/HotspotBoss",
		                                                                        typeof(GameObject)),
		                                                       new Vector3(),
		                                                       Quaternion.identity);
		Hotspot hotspot = hotspotObject.GetComponent<Hotspot>();
		
		// Get the object to attach the hotspot to
		BossItemAttacher script = hotspot.gameObject.AddComponent<BossItemAttacher>();
		// FindGameObjectWithTag gives one tagged object; if several share the tag, which one is
		// not set by this code.
		GameObject attachPoint = GameObject.FindGameObjectWithTag(_itemTag);
		script.SetHotspotAttachmentPoint( attachPoint, hotspot );
		
		// Setup hotspot
		
		hotspot.SetOwner( player );
		
		System.Collections.Generic.List< Hotspot > hotspots = new System.Collections.Generic.List< Hotspot >();
		hotspots.Add( hotspot );
		
		// Make container and return
		HotspotContainer container = gameObject.AddComponent< HotspotContainer >();
		container.Setup( hotspots, true );
		return container;
	}

}
