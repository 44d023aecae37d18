/*
 * Turns a destroyed collectible hotspot into a pickup. It removes the rigidbody and attaches a
 * mover: bad-level hotspots go to the screen centre and others go to the inventory. It then plays
 * a pickup sound, soft-removes any 3D icon and parents a sparkle particle effect at the hotspot's
 * origin.
 */
using System;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Destroyers/Collect Item")]
[RequireComponent( typeof(Hotspot) )]
[RequireComponent( typeof(CollectibleItem) )]
public class CollectItemDestroyer : IHotspotDestroyer
{
    public override void DestroyHotspot(Vector3 positionHit, Vector2 directionDestroyedFrom)
    {
        // Remove the rigidbody since it shouldn't be moving any longer
        if (gameObject.rigidbody)
            Destroy(gameObject.rigidbody);
        
        // Start moving to the center of the screen
        Hotspot hotspot = gameObject.GetComponent<Hotspot>();
        IHotspotMoveController mover;
        
        if (hotspot._level == HotspotLevel.Bad)
        {
            mover = gameObject.AddComponent<MoveToCenterController>();
        }
        else
        {
            mover = gameObject.AddComponent<MoveToInventoryController>();
        }
        
        // The mover is seeded with the tick count, and the hotspot refreshes its mover list only
        // after the new controller has been added and initialised.
        mover.InitializeMover(Environment.TickCount);
        hotspot.UpdateMoverList();
        
        // Play sound
        ItemSounds itemSounds = gameObject.GetComponent<ItemSounds>();
        // The object must carry an ItemSounds component, because the lookup result is used
        // directly.
        itemSounds.PlayRandomPickupSound();
        
        // Remove 3d icon
        UI3DIcon icon3d = gameObject.GetComponent<UI3DIcon>();
        if (icon3d != null)
            icon3d.SoftDestroyElement();

        // Add particles
        GameObject particle = (GameObject)Instantiate(AssetLoader.Load("Effects/particles_sparkles", typeof(GameObject)), new Vector3(), Quaternion.identity);
        particle.transform.parent = gameObject.transform;
        // Zeroing the local position after parenting puts the sparkles on the hotspot's own
        // origin.
        particle.transform.localPosition = new Vector3();
    }
}
