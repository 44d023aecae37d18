/*
 * Draws mage charge effects on hotspots. A gesture start on a hotspot plays the start sound and
 * attaches a slash effect to it, tracked in _chargeIcons. A hit plays the blast sound and shows a
 * slash line to the hotspot, sparkles and a brief flash, then removes the charge effect. A stop or
 * end removes the charge effect without the blast. DoInit must run before any event, since it
 * creates the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Renderers/Mage Charge")]
public class MageChargeRendering : IHitControllerRendering
{
	private Vector3 _lastPosition;
	/// <summary>
	/// Maps each charging hotspot to its one charge effect; entries are removed in StopCharge.
	/// </summary>
	private Dictionary<Hotspot, GameObject> _chargeIcons;
	
	public AudioClip _blastStartSound;
	public AudioClip _blastSound;

	public override void DoInit()
	{
		_chargeIcons = new Dictionary<Hotspot, GameObject>();
	}
	
	public override bool HandleCombatEvent( GameCombatEvent e )
	{       
		switch( e.GetEventType() )
		{
		case CombatEventType.GestureStarted:
			StartCharge( ( Hotspot )e.GetSource() );
			return true;
			
		case CombatEventType.GesturePerformed:
			ContinueCharge( ( Hotspot )e.GetSource() );
			return true;
			
		case CombatEventType.GestureStopped:
		case CombatEventType.GestureEnded:
			StopCharge( ( Hotspot )e.GetSource(), false );
			// Unlike the other handled events, stop and end report false after clearing the
			// charge.
			return false;

		case CombatEventType.HitHotspot:
			StopCharge( ( Hotspot )e.GetSource(), true );
			return true;
		}
		
		return false;
	}

	private void StartCharge( Hotspot hitHotspot )
	{
		// A second start on the same hotspot is ignored, so a hotspot never has more than one
		// effect.
		if( hitHotspot == null || _chargeIcons.ContainsKey( hitHotspot ) )
			return;
		
		GameObject AudioSourceObject = new GameObject();
		AudioSourceObject.AddComponent< AudioSource >();
		AudioSourceObject.audio.clip = _blastStartSound;
		AudioSourceObject.audio.Play();
		// The sound object is not parented to the hotspot, so it keeps playing independently of
		// it.
		AudioSourceObject.AddComponent< DeleteWhenNoSound >();

		GameObject MageEffects = ( GameObject )Object.Instantiate( AssetLoader.Load( "Effects/Mage_Assets/mage_slash", typeof( GameObject ) ) );
		MageEffects.transform.parent = hitHotspot.transform;
		// The effect follows the hotspot, offset -1 along its local z axis.
		MageEffects.transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );
		
		_chargeIcons.Add( hitHotspot, MageEffects );
	}
	private void ContinueCharge( Hotspot hitHotspot )
	{

	}
	private void StopCharge( Hotspot hitHotspot, bool destroyedHotspot)
	{
		// A null hotspot clears every charge. Each pass removes one entry through the recursive
		// call and then breaks, because changing a dictionary while enumerating it would
		// invalidate the foreach.
		if( hitHotspot == null )
		{
			// Quick clear of all current charges
			while( _chargeIcons.Count > 0 )
			{
				foreach( Hotspot hotspot in _chargeIcons.Keys )
				{
					StopCharge( hotspot, destroyedHotspot );
					break;
				}
			}
			return;
		}
		
		if( _chargeIcons.ContainsKey( hitHotspot ) == false )
			return;

		if (destroyedHotspot)
		{
			
			// Slash
			GameObject SlashLines = ( GameObject )Object.Instantiate( AssetLoader.Load( "Effects/BlankEffect", typeof( GameObject ) ) );
			LineRenderer renderer = SlashLines.AddComponent< LineRenderer >();
			renderer.SetWidth( 2.0f, 0.0f );
			renderer.material = (Material)AssetLoader.Load( "Materials/slash_1", typeof( Material ) );
			renderer.SetVertexCount( 2 );
			// The line runs from the relative screen point (0.5, 0.0) to the hit hotspot.
			renderer.SetPosition( 0, UICamera.GetInstance().ConvertRelativeToWorldPosition( new Vector2( 0.5f, 0.0f), 0.0f ) );
			renderer.SetPosition( 1, hitHotspot.transform.position );
			
			SlashLines.transform.position = hitHotspot.transform.position;
			// Particles

			GameObject MageParticles = ( GameObject )Object.Instantiate( AssetLoader.Load( "Effects/mage_sparkle", typeof( GameObject ) ) );
			// The sparkles are parented to the line object, so they are destroyed when its 0.5
			// second lifetime ends.
			MageParticles.transform.parent = SlashLines.transform;
			MageParticles.transform.localPosition = Vector3.zero;
		
			ObjectLifetime LineRendererLifetime = SlashLines.AddComponent< ObjectLifetime >();
			LineRendererLifetime.SetLifetime( 0.5f );

			// Sound
			GameObject AudioSourceObject = new GameObject();
			AudioSourceObject.AddComponent< AudioSource >();
			AudioSourceObject.audio.clip = _blastSound;
			AudioSourceObject.audio.Play();
			AudioSourceObject.AddComponent< DeleteWhenNoSound >();

			// Full screen flash!
			UI3DIcon Flash = UI3DIcon.Create3DIcon("mage_flash");
			Flash.SetRelativeScreenPosition( new Vector2( 0.5f, 0.32f ), 0.3f );
			Flash.SetPixelDimensions( 512.0f, 512.0f );
			LifetimeEffect Effect = Flash.gameObject.AddComponent< LifetimeEffect >();
			Effect._killWhenFinished = true;
			// The flash removes itself after 0.1 seconds.
			Effect._lifeTime = 0.1f;
		}

		GameObject chargeObj = _chargeIcons[ hitHotspot ];
		_chargeIcons.Remove( hitHotspot );

		// The charge effect is destroyed on both paths, whether the hotspot was hit or the gesture
		// just stopped.
		GameObject.Destroy(chargeObj.gameObject);
	}
	
	public override void FinishRendering()
	{
		
	}
	
	public override bool ChangeMaterial( string materialName )
	{
		// Only a LineRenderer on this object itself is changed, not the slash lines created on a
		// hit.
		LineRenderer renderer = gameObject.GetComponent< LineRenderer >();
		
		if( renderer != null )
		{
			Material loadedMaterial = (Material)AssetLoader.Load( "Materials/" + materialName, typeof( Material ) );
			if ( loadedMaterial != null )
			{
				renderer.material = loadedMaterial;
				return true;
			}
			
			Debug.LogWarning( "CombatInputRenderingScript: " + materialName + " not found." );
		}
		
		return false;
	}
	
}
