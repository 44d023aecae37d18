/*
 * Builds all of its hotspots at once, scattered around screen centre. There are difficulty + 1
 * good hotspots on a ring of radius 0.25, each deleted after _destroyTime, plus half as many bad
 * ones on an inner ring of radius 0.15. All of them are returned in one container set up with
 * true.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Shapes/Circle Charge Shape")]
public class CircleChargeShape : IHotspotShape
{
	/// <summary>
	/// Takes a uniformly random angle, turns it into a unit vector scaled by radius, and shifts it
	/// so the ring is centred on (0.5, 0.5); for example, 90 degrees with radius 0.25 gives (0.5,
	/// 0.75).
	/// </summary>
	Vector2 GetRandomPosition( float radius )
	{
		float angle = Random.value * 360;
		angle *= Mathf.Deg2Rad;
		
		Vector2 pos = new Vector2( Mathf.Cos(angle), Mathf.Sin(angle) );
		
		pos.Normalize();
		
		pos *= radius;
		pos.x += 0.5f;
		pos.y += 0.5f;
		
		return pos;
	}
	
	public float _destroyTime = 0.33f;
	public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
	{
		List< Hotspot > hotspots = new List< Hotspot >();
		List< Vector2 > positions = new List<Vector2>();

		// Difficulty 4 gives 5 good and floor(2.5) = 2 bad hotspots with no critical one;
		// difficulty 5 gives 6 good and 3 bad, and index 1 becomes critical.
		int numHotspots = specs.difficulty + 1;
		int numBad = (int)Mathf.Floor( numHotspots * 0.5f );

		bool useCritical = false;
		if( specs.difficulty > 4 )
			useCritical = true;

		for( int i = 0; i < numHotspots; ++i )
		{
			Vector2 pos = GetRandomPosition( 0.25f );
			positions.Add( pos );

			Hotspot hotspot = null;
			if( i == 1 && useCritical )
			{
				hotspot = HotspotBuilder.CreateHotspot( HotspotLevel.Critical, specs.hitType );
			}
			else
			{
				hotspot = HotspotBuilder.CreateHotspot( HotspotLevel.Good, specs.hitType );
			}

			hotspot.SetRelativeScreenPosition( pos );
			hotspot.SetOwner( player );
			
			hotspots.Add( hotspot );

			// Only good and critical hotspots get timed deletion; bad ones stay until the
			// container removes them.
			TimedDeletionController timedDeletion = hotspot.gameObject.AddComponent< TimedDeletionController >();
			timedDeletion._timeToDestroy = _destroyTime;
			timedDeletion._rechargeInstantly = true;
		}
		
		for( int i = 0; i < numBad; ++i )
		{
			Vector2 pos = GetRandomPosition( 0.15f );
			Hotspot hotspot = HotspotBuilder.CreateHotspot( HotspotLevel.Bad, specs.hitType );
			
			hotspot.SetRelativeScreenPosition( pos );
			hotspot.SetOwner( player );
			
			hotspots.Add( hotspot );
		}
		
		HotspotContainer container = gameObject.AddComponent< HotspotContainer >();
		container.Setup( hotspots, true );
		return container;
	}
}
