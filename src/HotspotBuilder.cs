using UnityEngine;

/// <summary>
/// Wrapper for Hotspots that are instantiated via script from prefabs.
/// </summary>
public class HotspotBuilder
{
	/// <summary>
	/// Creates a type of hotspot based on the level needed and appends the correct script that goes along with the type
	/// of hit.
	/// </summary>
	/// <param name="level">Type of hotspot to create.</param>
	/// <param name="hitType">Input type of how to create the hotspot.</param>
	/// <returns></returns>
	public static Hotspot CreateHotspot(HotspotLevel level, HitType hitType)
	{
		GameObject prefab = null;

		// Each valid pair loads a prefab and instantiates it at the origin; the caller positions
		// it afterwards.
		switch (level) 
		{
			case HotspotLevel.Bad:
				switch (hitType)
				{
					// A HitType of None, or level None, leaves the prefab null, so the method
					// returns null rather than a hotspot.
					case HitType.None:
						break;
					case HitType.Tap:
					case HitType.Swipe:
					case HitType.TapNHold:
					prefab = Object.Instantiate(AssetLoader.Load("Combat/Hotspots/HotspotBad", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
						break;
				}
				break;
			case HotspotLevel.Critical:
				switch (hitType)
				{
					case HitType.None:
						break;
					case HitType.Tap:
					case HitType.Swipe:
					case HitType.TapNHold:
					prefab = Object.Instantiate(AssetLoader.Load("Combat/Hotspots/HotspotCritical", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
						break;
				}
				break;
			// Good is the only level whose prefab depends on the hit type; Bad and Critical use
			// one prefab for every input.
			case HotspotLevel.Good:
				switch (hitType)
				{
					case HitType.None:
						break;
					case HitType.Swipe:
					prefab = Object.Instantiate(AssetLoader.Load("Combat/Hotspots/HotspotGood", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
						break;
					case HitType.Tap:
					prefab = Object.Instantiate(AssetLoader.Load("Combat/Hotspots/HotspotGoodBlue", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
						break;
					case HitType.TapNHold:
					prefab = Object.Instantiate(AssetLoader.Load("Combat/Hotspots/HotspotMagic", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
						break;
				}
				break;
			case HotspotLevel.None:
				switch (hitType)
				{
					case HitType.None:
						break;
					case HitType.Swipe:
						break;
					case HitType.Tap:
						break;
					case HitType.TapNHold:
						break;
				}
				break;
		}

		if (prefab == null)
		{
			return null;
		}

		// Returns null if the prefab has no Hotspot component.
		return prefab.GetComponent<Hotspot>();
	}
}
