/*
 * Creates combat hotspots for a swarm enemy, one insect at a time. ExtractHotspotShape asks the
 * enemy's SwarmCombatController to release its next wave and returns a container that starts
 * empty. Update then watches the released insects. As each becomes ready to attack, it builds a
 * hotspot for it, drops the insect from the pending list and adds the hotspot to the container,
 * passing true with the last one.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Shapes/Swarm Insect")]
public class SwarmHotspotShape : IHotspotShape
{
    private HotspotContainer _hotspotContainer;
    private List<SwarmCharacterController> _swarmObjects;
    private HotspotShapeSpecs _specs;

    public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
    {
        _specs = specs;
        List<Hotspot> hotspotCollection = new List<Hotspot>();

        SwarmCombatController swarmController = enemy.gameObject.GetComponent<SwarmCombatController>();
        if (swarmController == null)
        { 
            Debug.LogError("Trying to create swarm hotspots for a non-swarm enemy");
        }

        bool createCritical = false;
        // Difficulty 3 or higher asks the wave to include critical insects; lower values do not.
        if(specs.difficulty >= 3)
        {
            createCritical = true;
        }
        _swarmObjects = swarmController.ReleaseNextWave(createCritical);

        _hotspotContainer = gameObject.AddComponent<HotspotContainer>();
        // The list is empty here; hotspots arrive later through AddHotspot as insects become
        // ready.
        _hotspotContainer.Setup(hotspotCollection, false);

        return _hotspotContainer;
    }

    public void Update()
    {
        // The container check comes first, so the pending list is not read before
        // ExtractHotspotShape has set both fields.
        if (_hotspotContainer != null 
            && _swarmObjects.Count > 0)
        {

            bool stateChanged = false;
            do
            {
                stateChanged = false;
                foreach (SwarmCharacterController swarmCtrl in _swarmObjects)
                {
                    if (swarmCtrl.IsReadyToAttack())
                    {
                        GameObject enemy = swarmCtrl.gameObject;
                        Hotspot newSpot;

                        if (swarmCtrl.IsCritical())
                        {
                            newSpot = AddHotspotPoint(enemy.transform,
                                                                HotspotLevel.Critical,
                                                                swarmCtrl,
                                                                _specs);
                        }
                        else
                        {
                            newSpot = AddHotspotPoint(enemy.transform,
                                                                HotspotLevel.Good,
                                                                swarmCtrl,
                                                                _specs);
                        }

                        // Removing from a List inside its foreach would make the enumerator throw
                        // on its next step. So the loop breaks right after, and the do-while
                        // starts a fresh pass. Passes repeat until one finds no ready insect, so
                        // every ready insect is handled in the same frame.
                        _swarmObjects.Remove(swarmCtrl);

                        if (_swarmObjects.Count <= 0)
                        {
                            _hotspotContainer.AddHotspot(newSpot, true);
                        }
                        else
                        {
                            _hotspotContainer.AddHotspot(newSpot);
                        }
                        stateChanged = true;

                        // one point at a time. break out of the loop
                        break;
                    }
                }
            } while (stateChanged);

        }
    }

    /// <summary>
    /// SwarmShape creates unique hotspots on creation
    /// </summary>
    protected Hotspot AddHotspotPoint(Transform parentTransform, HotspotLevel level, SwarmCharacterController owner, HotspotShapeSpecs specs)
    {
        // Falls back to the insect's own transform, with a warning, when the named attach child is
        // missing.
        Transform attachObjectTransform = parentTransform.Find("model/model:hotspots/model:hotspot_1");
        if (attachObjectTransform == null)
        {
            Debug.LogWarning("SwarmInsectShape: no attach point found that is named hotspot_1");
            attachObjectTransform = parentTransform;
        }
        Hotspot spot = null;

        GameObject hotspotObject = (GameObject)Instantiate((GameObject)AssetLoader.Load("Combat/Hotspots/HotspotSwarm", typeof(GameObject)), Vector3.zero, Quaternion.identity);

        spot = hotspotObject.GetComponent<Hotspot>();

        // The prefab's own level is kept unless it is None, so a level set on the prefab overrides
        // the requested one.
        if (spot._level == HotspotLevel.None)
        {
            spot._level = level;
        }

        SwarmAttacher attacher = spot.gameObject.AddComponent<SwarmAttacher>();
        attacher.SetSwarmObject(owner, attachObjectTransform, spot);

        spot.SetOwner(owner);

        return spot;
    }
}
