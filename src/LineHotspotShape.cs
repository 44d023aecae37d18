/*
 * Lays out hotspots in rings around screen centre, all at once and without timed deletion. It
 * places difficulty + 1 good hotspots at radius 0.25, and the second of them is critical when
 * difficulty exceeds 4. It adds floor of half that count as bad hotspots at radius 0.15 and
 * returns them all in one container set up with true.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Shapes/Line Shape")]
public class LineHotspotShape : IHotspotShape
{
	/// <summary>
	/// For example, angle 0 with radius 0.15 gives (0.65, 0.5); each point lies on a circle centred
	/// at (0.5, 0.5).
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
	
	public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
	{
		List< Hotspot > hotspots = new List< Hotspot >();
		List< Vector2 > positions = new List<Vector2>();
		
		int numHotspots = specs.difficulty + 1;
		// Difficulty 2 gives 3 good hotspots and floor(1.5) = 1 bad one.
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
