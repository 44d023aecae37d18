/*
 * Spawns collectible hotspots one at a time from a list built from the enemy's gold reward.
 * ExtractHotspotShape builds the list, sets up the container and spawns the first item at once.
 * After that, Update counts down a random interval between _minSpawnRate and _maxSpawnRate and
 * spawns the next one. Each of those spawns has a one-in-four chance of being a bad collectible,
 * which does not use up a list entry. Once the list is empty, Update sets it to null and stops
 * spawning.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Shapes/Item Spawner")]
public class ItemSpawner : IHotspotShape
{
	/// <summary>
	/// Parallel lists: names and gold values share indices, and index 0 is always the next good
	/// item.
	/// </summary>
	private List< string > _itemList;
	private List< int > _itemValue;
	private BaseCharacterController _hotSpotOwner;
	private HotspotContainer _container;
	private float _secondsToSpawn;
	
	public float _minSpawnRate = 1.0f;
	public float _maxSpawnRate = 1.0f;
	
	void SpawnHotspot(bool spawnBad)
	{
		// Only a good item needs a list entry; a bad one is spawned even when the list is empty.
		if( spawnBad == false && ( _itemList == null || _itemList.Count <= 0 ) )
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
			// The prefab path comes from the tier name, for example "Low" becomes
			// "Collectibles/LowCollectible".
			hotspot = (GameObject)Object.Instantiate( AssetLoader.Load( "Collectibles/" + _itemList[ 0 ] + "Collectible", 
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
		// x lies between -1 and 1 while y is 1, so after normalizing, the item flies mostly upward
		// with a random sideways tilt, at speed 15.
		Vector3 rDir = new Vector3( Random.value - Random.value, 1.0f, 0.0f );
		rDir.Normalize();
		r.velocity = rDir * 15 * 1.0f;
		r.AddTorque(Vector3.forward * (Random.value - 0.5f) * 100 * 1.0f);
		hotspot.AddComponent<DeleteInvisibleController>();
		
		// get rid of the top thing in the list, it has been added in
		if( spawnBad == false )
			_itemList.RemoveAt(0);

		// True is passed when the list has just emptied, that is, with the last good item.
		if( _itemList.Count <= 0 )
			_container.AddHotspot( hotspotComp, true );
		else
			_container.AddHotspot( hotspotComp, false );

		CollectibleItem collItem = hotspot.GetComponent<CollectibleItem>();
		hotspot.renderer.material.mainTexture = collItem._itemTexture;
		// A bad item takes the current front value but leaves it in the list for the next good
		// item.
		collItem._quantity = _itemValue[ 0 ];
		if( spawnBad == false )
			_itemValue.RemoveAt( 0 );

	}
	
	public override HotspotContainer ExtractHotspotShape(BaseCharacterController player, BaseCharacterController enemy, HotspotShapeSpecs specs)
	{		
		
		List< Hotspot > hotspots = new List< Hotspot >();
		
		_secondsToSpawn = Random.Range( _minSpawnRate, _maxSpawnRate );
		_hotSpotOwner = player;
		
		_container = gameObject.AddComponent< HotspotContainer >();
		// When the enemy's gold yields no list, the container is set up with true instead of
		// false.
		if( !setUpLists( enemy.GetCharacterData() ) )
			_container.Setup( hotspots, true);
		else
			_container.Setup( hotspots, false );

		SpawnHotspot( false );
		
		return _container;
	}
	
	public void Update()
	{
		if( _container != null && _itemList != null )
		{
			if( _itemList.Count <= 0)
			{
				_itemList = null;
				return;
			}
			_secondsToSpawn -= Time.deltaTime;
			if( _secondsToSpawn <= 0.0f )
			{
				// Reseeds Unity's shared random generator with the elapsed whole seconds, so every
				// roll made within the same second starts from the same state.
				Random.seed = (int)Time.time;
				SpawnHotspot( Random.value < 0.25f );
				_secondsToSpawn = Random.Range( _minSpawnRate, _maxSpawnRate );
			}
		}
	}

	private bool setUpLists(CharacterData data)
	{
		// I can probably do this algorithmically, but this will be faster. My guess.
		// I'm just gonna hard code this.
		_itemList = new List<string>();
		_itemValue = new List<int>();
		int enemyIncome = data._goldReward;
		// The list holds 5 to 11 items, capped at the gold reward so each item is worth at least
		// 1. For example, with 50 gold and 7 items, perItemBase is 7 and the values are 7, 7, 7,
		// 8, 8, 7, 7.
		int listSize = Random.Range(5, 12);
		if(listSize > enemyIncome)
			listSize = enemyIncome;

		int perItemBase = 0;
		// A gold reward of zero or less gives no items; the lists are left empty and false is
		// returned.
		if(listSize > 0)
			perItemBase = enemyIncome / listSize;
		else
			return false;
		int selections = 0;

		for(int i = 0; i < listSize; ++i)
		{
			switch(selections)
			{
				case 0:
					_itemList.Add("Low");
					_itemValue.Add(perItemBase - Mathf.FloorToInt(perItemBase * 0.1f));
					break;
				case 1:
					_itemList.Add("MedLow");
					_itemValue.Add(perItemBase - Mathf.FloorToInt( perItemBase * 0.05f));
					break;
				case 2:
					_itemList.Add("Average");
					_itemValue.Add(perItemBase);
					break;
				case 3:
					_itemList.Add("MedHigh");
					_itemValue.Add(perItemBase + Mathf.CeilToInt(perItemBase * 0.05f));
					break;
				case 4:
					_itemList.Add("High");
					_itemValue.Add(perItemBase + Mathf.CeilToInt(perItemBase * 0.1f));
					break;
			}
			selections++;
			// Cycles through the tiers Low, MedLow, Average, MedHigh and High, then starts again
			// at Low.
			if (selections > 4)
				selections = 0;
		}

		return true;
	}
}
