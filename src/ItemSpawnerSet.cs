/*
 * Runs the same one-at-a-time spawn loop, but takes its item names from the Inspector-set
 * _itemList and gives the items no values. ExtractHotspotShape sets up an empty container and
 * spawns the first listed item at once. Update then spawns one hotspot per random interval until
 * the list is empty. Each of those spawns has a one-in-four chance of being a bad collectible,
 * which leaves the list unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Shapes/Item Spawner")]
public class ItemSpawnerSet : IHotspotShape
{
	/// <summary>
	/// This list is consumed from the front while the spawner runs, so the assigned list itself
	/// shrinks to empty.
	/// </summary>
	public List< string > _itemList;
	private BaseCharacterController _hotSpotOwner;
	private HotspotContainer _container;
	private float _secondsToSpawn;

	public float _minSpawnRate = 1.0f;
	public float _maxSpawnRate = 1.0f;

	void SpawnHotspot(bool spawnBad)
	{
		// Only a good item needs an entry; a bad one spawns regardless.
		if(spawnBad == false && _itemList.Count <= 0)
			return;

		GameObject hotspot = null;
		if(spawnBad)
		{
			hotspot = (GameObject)Object.Instantiate( AssetLoader.Load( "Collectibles/BadCollectible", 
			                                                           typeof( GameObject ) ),
			                                         new Vector3(),
			                                         Quaternion.identity );
		}
		else
		{
			hotspot = (GameObject)Object.Instantiate( AssetLoader.Load( "Collectibles/" + _itemList[0] + "Collectible", 
			                                                           typeof( GameObject ) ),
			                                         new Vector3(),
			                                         Quaternion.identity );
		}


		// get parts off of it
		UI3DIcon icon = hotspot.GetComponent< UI3DIcon >();
		icon.Initialize();
		icon.SetPixelDimensions(128, 128);
		icon.Show();
		Hotspot hotspotComp = hotspot.GetComponent< Hotspot >();
		hotspotComp.SetRelativeScreenPosition( new Vector2( 0.5f, 0.15f ) );
		hotspotComp.SetOwner( _hotSpotOwner );

		// add physics to it so it comes out and then destroys itself
		Rigidbody r = hotspot.AddComponent<Rigidbody>();
		// x lies between -1 and 1 while y is 1, so after normalizing, the item rises with a random
		// sideways tilt, at speed 15.
		Vector3 rDir = new Vector3( Random.value - Random.value, 1.0f, 0.0f );
		rDir.Normalize();
		r.velocity = rDir * 15 * 1.0f;
		r.AddTorque(Vector3.forward * (Random.value - 0.5f) * 100 * 1.0f);
		hotspot.AddComponent<DeleteInvisibleController>();
		
		// get rid of the top thing in the list, it has been added in
		if( spawnBad == false )
			_itemList.RemoveAt(0);

		// The last good item is added with true once the list has emptied.
		if( _itemList.Count <= 0 )
			_container.AddHotspot( hotspotComp, true );
		else
			_container.AddHotspot( hotspotComp, false );

		CollectibleItem collItem = hotspot.GetComponent<CollectibleItem>();
		hotspot.renderer.material.mainTexture = collItem._itemTexture;

	}

	
	public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
	{		
		
		List< Hotspot > hotspots = new List< Hotspot >();
		
		_secondsToSpawn = Random.Range( _minSpawnRate, _maxSpawnRate );
		_hotSpotOwner = player;
		
		_container = gameObject.AddComponent< HotspotContainer >();
		_container.Setup( hotspots, false);
		
		SpawnHotspot( false );
		
		return _container;
	}

	public void Update()
	{
		// Spawning starts only after ExtractHotspotShape has set _container, and it stops once
		// every listed item has been spawned.
		if( _container != null && _itemList.Count > 0 )
		{
			_secondsToSpawn -= Time.deltaTime;
			if( _secondsToSpawn <= 0.0f )
			{
				// Reseeds Unity's shared generator with whole elapsed seconds, so rolls made
				// within the same second repeat.
				Random.seed = (int)Time.time;
				SpawnHotspot( Random.value < 0.25f );
				_secondsToSpawn = Random.Range( _minSpawnRate, _maxSpawnRate );
			}
		}
	}
}
