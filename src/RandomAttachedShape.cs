/*
 * Builds a hotspot container with two hotspots attached at fixed child paths of the enemy. The
 * first is requested as Critical when Random.value is at most specs.chanceOfCritical, and as Good
 * otherwise. The second is requested as Good.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Shapes/Random Attached Shape")]
public class RandomAttachedShape : BaseAttachShape
{
    public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
    {
        List<Hotspot> hotspotCollection = new List<Hotspot>();
        HotspotLevel level = HotspotLevel.Good;
        if (Random.value <= specs.chanceOfCritical)
        {
            level = HotspotLevel.Critical;
        }
        hotspotCollection.Add(AddHotspotPoint(enemy.gameObject.transform, "anubis:geometry/anubis:anubis_head_mouth", level, player, specs));
        hotspotCollection.Add(AddHotspotPoint(enemy.gameObject.transform, "anubis:geometry/anubis:anubis_R_Hand", HotspotLevel.Good, player, specs));

        HotspotContainer container = gameObject.AddComponent<HotspotContainer>();
        container.Setup(hotspotCollection, true);

        return container;
    }
}
