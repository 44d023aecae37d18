/*
 * Builds a defense hotspot container with one Good hotspot at a random entry of _hotspotAreas. It
 * adds up to specs.difficulty Bad hotspots, taken from _badHotspotAreas or, when that list is null
 * or empty, from generated names.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Shapes/Weapon Defense Shape")]
public class WeaponDefenseShape : BaseAttachShape
{
    public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
    {
        List<Hotspot> hotspotCollection = new List<Hotspot>();

        // initialize good spot
        if (_hotspotAreas != null && _hotspotAreas.Count > 0)
        {

            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Count - 1.
            Hotspot spot = AddHotspotPoint(enemy.gameObject.transform,
                                            _hotspotAreas[Random.Range(0, _hotspotAreas.Count)],
                                            HotspotLevel.Good,
                                            player,
                                            specs);
            if (spot != null)
            {
                hotspotCollection.Add(spot);
            }
        }

        int difficulty = specs.difficulty;

        // create bad points
        if (_badHotspotAreas != null && _badHotspotAreas.Count > 0)
        {
            int count = 0;

            foreach (string hotspotArea in _badHotspotAreas)
            {
                if (count >= difficulty)
                {
                    break;
                }
                Hotspot spot = AddHotspotPoint(enemy.gameObject.transform,
                                                hotspotArea,
                                                HotspotLevel.Bad,
                                                player,
                                                specs);
                if (spot != null)
                {
                    // Only spots that were actually created count toward the cap. With difficulty
                    // 2 and areas a, b, c where a yields null, b and c are used. A difficulty of 0
                    // or less adds no Bad spots.
                    count++;
                    hotspotCollection.Add(spot);
                }
            }
        }
        else
        {
            // Here a null spot still uses up one difficulty slot, so fewer Bad hotspots than
            // difficulty may result.
            for (int i = 0; i < difficulty; ++i)
            {
                Hotspot spot = AddHotspotPoint(enemy.gameObject.transform,
                                                GenerateUniqueHotspotName(),
                                                HotspotLevel.Bad,
                                                player,
                                                specs);

                if (spot != null)
                {
                    hotspotCollection.Add(spot);
                }
            }
        }

        HotspotContainer container = gameObject.AddComponent<HotspotContainer>();
        container.Setup(hotspotCollection, true);

        return container;
    }
}
