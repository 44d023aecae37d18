/*
 * Picks one BuiltShape at random, hands it to a BuiltShapeController added to this object, and
 * returns a HotspotContainer that starts empty. Each frame, Update advances the controller and
 * passes any hotspots it releases into that container, owned by the player. ExtractHotspotShape
 * must run first, because Update does nothing while _controller is null.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Shapes/Built Shape Spawner")]
public class BuiltShapeSpawner : IHotspotShape {
	public List< BuiltShape > _shapes;
	private BuiltShapeController _controller;
	private BaseCharacterController _player;
	private HotspotContainer _container;

	public override HotspotContainer ExtractHotspotShape( BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs ) {
		_player = player;
		List< Hotspot > hotspots = new List< Hotspot >();

		_controller = gameObject.AddComponent< BuiltShapeController >();
		Debug.Log("Initializing shapes");
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Count - 1; _shapes must hold at least one entry.
		_controller.Initialize( _shapes[ Random.Range( 0, _shapes.Count ) ], specs );
		Debug.Log("Setup shapes");
		_container = gameObject.AddComponent< HotspotContainer >();
		// The container starts with no hotspots; they arrive over time through Update.
		_container.Setup( hotspots, false );
		Debug.Log("Done setting up");
		return _container;
	}

	public void Update() {
		if( _controller == null || _controller.IsDone() )
			return;

		List< Hotspot > hotspotList = _controller.AdvanceTime( Time.deltaTime );
		if( hotspotList != null && hotspotList.Count > 0 ) {
			for( int i = 0; i < hotspotList.Count; i++ ) {
				Hotspot hotspot = hotspotList[ i ];
				hotspot.SetOwner( _player );
				// True is passed once: only for the last hotspot of a batch, and only when the
				// controller then reports it is done.
				_container.AddHotspot( hotspot, i == hotspotList.Count - 1 && _controller.IsDone() );
			}
		}
	}

	public HotspotContainer GetContainer() {
		return _container;
	}
}
