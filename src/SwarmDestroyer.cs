/*
 * Handles a destroyed swarm hotspot. It destroys the hotspot's object and kills its owning swarm
 * character, after showing a flash icon, spawning swarm particles at the owner, stopping the
 * owner's swarm attack and placing a blood splat. Everything after the Destroy call relies on the
 * Hotspot that was fetched before it.
 */
using System;
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Destroyers/Swarm")]
[RequireComponent(typeof(Hotspot))]
public class SwarmDestroyer : IHotspotDestroyer
{
	private Hotspot _hotspot;

	public override void DestroyHotspot(Vector3 positionHit, Vector2 directionDestroyedFrom)
	{
		_hotspot = gameObject.GetComponent<Hotspot>();
		
		if (_hotspot == null)
			return;
		
		// The cast throws if the owner is not a SwarmCharacterController.
		SwarmCharacterController owner = (SwarmCharacterController)_hotspot.GetOwner();
		
        // Unity defers the actual destruction until the end of the frame, so _hotspot stays usable
        // for the effects below.
        Destroy(gameObject);
		
		if (owner == null)
			return;

		// A zero direction is replaced by a random unit vector, so the flash angle and particle
		// velocity have a heading.
		if (directionDestroyedFrom.sqrMagnitude <= 0.0f)
		{
			// Random direction if none selected
			float randomAngle = UnityEngine.Random.Range(0f, 360f);
			directionDestroyedFrom = new Vector2(Mathf.Cos(randomAngle * Mathf.Deg2Rad), Mathf.Sin(randomAngle * Mathf.Deg2Rad));
			directionDestroyedFrom.Normalize();
		}
		
		// Lighting/flashing effect
		float angle = Mathf.Atan2(directionDestroyedFrom.y, directionDestroyedFrom.x) * Mathf.Rad2Deg;
		UI3DIcon icon = null;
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
		life._lifeTime = 0.1f;
		
		// Add particles
		GameObject particle = (GameObject)Instantiate(AssetLoader.Load("Effects/particles_swarm", typeof(GameObject)), new Vector3(), Quaternion.identity);
		particle.gameObject.transform.position = owner.gameObject.transform.position;
		ParticleEmitter particleEmitter = particle.GetComponent<ParticleEmitter>();
		if (particleEmitter != null)
		{
			// The particles move with the slice direction's x mirrored and its y kept, at 20 times
			// its length, starting from the owner's position.
			particleEmitter.worldVelocity = new Vector3(-directionDestroyedFrom.x, directionDestroyedFrom.y, 0.0f) * 20.0f;
		}
		
		// Hack to stop leeches from continuing an attack after they died
		ISwarmAttack attack = owner.gameObject.GetComponent<ISwarmAttack>();
		// The owner must carry an ISwarmAttack component; its attack is stopped before Kill is
		// called.
		attack.StopAttack();

        // Blood!
        UI3DIcon blood = CombatDecals.CreateRandomSplatIcon(1.0f);
         blood.SetRelativeScreenPosition(_hotspot.GetRelativeScreenPosition(), 1.0f);
		// Kill, big whoop
		owner.Kill();
		
	}
}
