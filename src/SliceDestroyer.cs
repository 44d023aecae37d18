/*
 * Splits a destroyed hotspot into its two named child halves and flings them apart along the
 * destroy direction. It adds a sound, a flash icon rotated to the slice that lives 0.1 seconds,
 * and particles. DestroyHotspot stores the Hotspot so that Update can later delete it and the
 * object, once the hotspot reports destroyed and its renderer is no longer visible.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(HotspotSounds))]
[RequireComponent(typeof(Hotspot))]
[AddComponentMenu("Combat/Hotspot/Destroyers/Slice")]
public class SliceDestroyer : IHotspotDestroyer
{
	/// <summary>
	/// This stays null until DestroyHotspot runs, so Update does nothing before a slice.
	/// </summary>
	private Hotspot _hotspot;

	public override void DestroyHotspot(Vector3 positionHit, Vector2 directionDestroyedFrom)
	{
		_hotspot = gameObject.GetComponent<Hotspot>();

		// Play sound
		HotspotSounds sound = gameObject.GetComponent<HotspotSounds>();
		if (sound != null)
			sound.PlayRandomDestroyedSound();
		
		// A zero direction is replaced by a random unit vector, so the rotation and forces below
		// always have a heading.
		if (directionDestroyedFrom.sqrMagnitude <= 0.0f)
		{
			// Random direction if none selected
			float randomAngle = UnityEngine.Random.Range(0f, 360f);
			directionDestroyedFrom = new Vector2(Mathf.Cos(randomAngle * Mathf.Deg2Rad), Mathf.Sin(randomAngle * Mathf.Deg2Rad));
			directionDestroyedFrom.Normalize();
		}
		
		// Make objects
		float angle = Mathf.Atan2(directionDestroyedFrom.y, directionDestroyedFrom.x) * Mathf.Rad2Deg;
		// Rotating the whole object about z to the slice angle orients the halves before they
		// separate. For example, direction (0,1) gives 90 degrees.
		gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, angle);
		// Both children must exist, because their rigidbodies are read below without a null check.
		Transform bottom = gameObject.transform.FindChild("hotspot_bottom");
		Transform top = gameObject.transform.FindChild("hotspot_top");
		
		// Get or apply rigid bodies
		if (gameObject.rigidbody == null)
			gameObject.AddComponent<Rigidbody>();
		
		Rigidbody rigidBottom = bottom.gameObject.rigidbody;
		Rigidbody rigidTop = top.gameObject.rigidbody;
		
		if (rigidBottom == null)
			rigidBottom = bottom.gameObject.AddComponent<Rigidbody>();
		
		if (rigidTop == null)
			rigidTop = top.gameObject.AddComponent<Rigidbody>();
		
		// Ignore x, handle y only for fling
		Vector3 sideForce = Vector3.Cross(directionDestroyedFrom, Vector3.forward);
		if (sideForce.y < 0.0f)
			sideForce.y *= -1.0f;
		
		if (sideForce.x > 0.0f)
			sideForce.x *= -1.0f;
		
		// Flying swipe
		float multiplier = 500.0f;
		Vector3 angVec2 = new Vector3(directionDestroyedFrom.x, directionDestroyedFrom.y, 0.0f);

		// The halves get opposite side components plus the shared direction, scaled by 15. For
		// example, direction (1,0) gives the top (15,15,0) and the bottom (15,-15,0).
		rigidTop.velocity = (sideForce + angVec2) * 15.0f;
		rigidBottom.velocity = (-1 * sideForce + angVec2) * 15.0f;
		// The spin about the slice direction has opposite signs for the two halves, each with its
		// own random 0.5 to 2 factor.
		rigidTop.AddTorque(directionDestroyedFrom * UnityEngine.Random.Range(0.5f, 2.0f) * multiplier);
		rigidBottom.AddTorque(directionDestroyedFrom * UnityEngine.Random.Range(0.5f, 2.0f) * -multiplier);
		
		rigidTop.AddTorque(sideForce * multiplier * 0.5f);
		rigidBottom.AddTorque(sideForce * multiplier * 0.5f);
		
		// Particles on center
		ParticleEmitter particles = gameObject.GetComponent<ParticleEmitter>();
		// Without a ParticleEmitter on the hotspot, the method stops here, so no flash icon or
		// sparkle effect is created.
		if (particles == null)
			return;
		
		particles.emit = true;
		particles.minSize = 1.0f;
		particles.maxSize = 1.0f;
		particles.minEnergy = 0.11f;
		particles.maxEnergy = 0.33f;
        if (directionDestroyedFrom.SqrMagnitude() <= 0f)
            particles.rndVelocity = new Vector3(1.0f, 1.0f, 0.0f) * 5.0f * 1.0f;
        else
        {
            particles.worldVelocity = new Vector3(directionDestroyedFrom.x, directionDestroyedFrom.y, 0.0f) * 10.0f * 1.0f;
            particles.rndVelocity = new Vector3(directionDestroyedFrom.x, directionDestroyedFrom.y, 0.0f) * 10.0f * 1.0f;
        }
		
		UI3DIcon icon = null;
		// Critical hotspots get a different flash icon. Either icon sits at the hotspot's screen
		// position, is 512 pixels square and is rotated to the slice angle.
		if (_hotspot._level == HotspotLevel.Critical)
		{
			icon = UI3DIcon.Create3DIcon("critical_flash");
		}
		else
		{
			icon = UI3DIcon.Create3DIcon("slash_flash");
		}
		icon.SetScreenPosition(_hotspot.GetScreenPosition(), 0.3f);
		icon.SetPixelDimensions(512.0f, 512.0f);
		icon.gameObject.transform.Rotate(new Vector3(0.0f, 0.0f, angle), Space.World);
		
		LifetimeEffect life = icon.gameObject.AddComponent<LifetimeEffect>();
		life._killWhenFinished = true;
		// A 0.1-second lifetime with kill enabled removes the flash almost at once.
		life._lifeTime = 0.1f;
		
        // Add extra particles
        GameObject particle = (GameObject)Instantiate(AssetLoader.Load("Effects/particles_sparkles", typeof(GameObject)), new Vector3(), Quaternion.identity);
        particle.transform.parent = gameObject.transform;
        particle.transform.localPosition = new Vector3();
        // The sparkles copy the centre emitter's velocities so both bursts travel the same way.
        ParticleEmitter particle2 = particle.GetComponent<ParticleEmitter>();
        if (particle2 != null)
        {
            particle2.worldVelocity = particles.worldVelocity;
            particle2.rndVelocity = particles.rndVelocity;
        }
	}

	// Special update function
	public void Update()
	{
		// Remove only when it becomes offscreen
		if (_hotspot != null && _hotspot.IsDestroyed())
		{
			// Deletion waits until the renderer is seen by no camera, which lets the flung halves
			// leave the screen first.
			if (gameObject.renderer.isVisible == false)
			{
				_hotspot.DeleteHotspot();
				Destroy(gameObject);
			}
		}
	}
}
