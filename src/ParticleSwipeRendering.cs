/*
 * Draws a swipe as a stream of particles. DoInit adds an idle ellipsoid emitter and a particle
 * renderer with fixed size and energy, then applies SlashMaterial. A gesture start turns emission
 * on and moves this object to the touch point, each performed step moves it again, and a gesture
 * end stops emission. Particles are emitted in world space, so ones already released stay put
 * while the object moves, leaving a trail.
 */
using UnityEngine;

#pragma warning disable 0618

[AddComponentMenu("Combat/Hotspot/Renderers/Particle Swipe")]
public class ParticleSwipeRendering : IHitControllerRendering
{
	public override void DoInit()
	{
		if (gameObject == null)
		{
			Debug.LogError("NO GAME OBJECT");
		}
		// The emitter is added by type name and cast; GetComponent<ParticleEmitter> finds it
		// later.
		ParticleEmitter emitter = (ParticleEmitter)gameObject.AddComponent( "EllipsoidParticleEmitter" );
		gameObject.AddComponent< ParticleRenderer >();

		emitter.minSize = 7.5f;
		emitter.maxSize = 7.5f;
		emitter.minEnergy = 25.0f;
		emitter.maxEnergy = 25.0f;
		emitter.useWorldSpace = true;
		emitter.emit = false;
		ChangeMaterial( "SlashMaterial" );

	}
	
	public override bool HandleCombatEvent( GameCombatEvent e )
	{
		switch( e.GetEventType() )
		{
		case CombatEventType.GestureStarted:
			return StartTrail( (Vector2)e.GetObject() );
			
		case CombatEventType.GesturePerformed:
			return MoveTrail( (Vector2)e.GetObject() );
			
		case CombatEventType.GestureEnded:
			return EndTrail();
		}
		
		return false;
	}
	
	public bool StartTrail( Vector2 position )
	{
		// Without a combat camera, emission is never turned on and false is returned.
		if( _combatCamera == null )
			return false;	

		ParticleEmitter emitter = gameObject.GetComponent<ParticleEmitter>();
		emitter.emit = true;
		// Screen positions are placed at depth 1.0 in front of the combat camera.
		gameObject.transform.position = _combatCamera.ConvertToWorldPosition( position, 1.0f );
		
		return true;
	}
	
	public bool MoveTrail( Vector2 position )
	{
		if( _combatCamera == null )
			return false;

		gameObject.transform.position = _combatCamera.ConvertToWorldPosition( position, 1.0f );

		return true;
	}
	
	public bool EndTrail()
	{
		// Ending does not need the camera; emission stops in every case.
		ParticleEmitter emitter = gameObject.GetComponent<ParticleEmitter>();
		emitter.emit = false;
		
		return true;
	}

	public override bool ChangeMaterial( string materialName )
	{
		ParticleRenderer renderer = gameObject.GetComponent< ParticleRenderer >();
		
		if( renderer != null )
		{
			Object loadedMaterial = AssetLoader.Load( "Materials/" + materialName, typeof( Material ) );
			if ( loadedMaterial != null )
			{
				renderer.material = (Material)loadedMaterial;
				return true;
			}
			
			Debug.LogWarning( "CombatInputRenderingScript: " + materialName + " not found." );
		}
		
		return false;
	}
}
