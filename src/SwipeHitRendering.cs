/*
 * Draws a swipe with a TrailRenderer. A gesture start adds a fresh trail to this object that fades
 * over 0.5 seconds and widens from 0 to 1, then moves the object to the touch point. Each
 * performed step moves it again, and a gesture end destroys the trail component. The material is
 * kept in _swipeMaterial, so ChangeMaterial can be called before a trail exists and still take
 * effect on the next trail.
 */
using UnityEngine;

[AddComponentMenu("Combat/Hotspot/Renderers/Trail Swipe")]
public class SwipeHitRendering : IHitControllerRendering
{
	private Material _swipeMaterial;

	public override void DoInit()
	{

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
		if( _combatCamera == null )
			return false;
		
		TrailRenderer render = gameObject.AddComponent< TrailRenderer >();
		render.time = 0.5f;
		render.startWidth = 0.0f;
		render.endWidth = 1.0f;
		// Applies the stored material; if none has been loaded, the trail keeps its default.
		AddMaterial();
		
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
		// The next gesture start adds a new TrailRenderer, so each swipe gets its own trail.
		Destroy( gameObject.GetComponent<TrailRenderer>() );
		
		return true;
	}

	public void AddMaterial()
	{
		// Nothing to apply until ChangeMaterial has loaded a material.
		if( _swipeMaterial == null )
			return;

		TrailRenderer render = gameObject.GetComponent<TrailRenderer>();
		if( render == null )
			return;

		render.material = _swipeMaterial;
	}

	public override bool ChangeMaterial( string materialName )
	{
		Object loadedMaterial = AssetLoader.Load( "Materials/" + materialName, typeof( Material ) );
		if ( loadedMaterial != null )
		{
			// The material is stored even when no trail exists yet, and AddMaterial then applies
			// it only if one does.
			_swipeMaterial = (Material)loadedMaterial;
			AddMaterial();
			return true;
		}
		
		Debug.LogWarning( "CombatInputRenderingScript: " + materialName + " not found." );
		return false;
	}

}
