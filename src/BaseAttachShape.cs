using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for shapes that attach hotspots to named points on a character model.
/// </summary>
public abstract class BaseAttachShape : IHotspotShape
{
	
	public int _numberTotalHotpots;
	public List<string> _hotspotAreas;
	public List<string> _badHotspotAreas;



	/// <summary>
	/// Tries up to _numberTotalHotpots random names not yet in _hotspotAreas. Random.Range with
	/// ints excludes the upper bound, so names run from 1 to total minus 1. With an empty
	/// _hotspotAreas nothing is returned early and the last draw is used; if every draw collides,
	/// an empty string is returned.
	/// </summary>
	protected string GenerateUniqueHotspotName ()
	{
		string hotspotName = null;

		//find an open hotspot point
		for(int x = 0; x < _numberTotalHotpots; x++)
		{

			hotspotName = "hotspot_" + Random.Range(1, _numberTotalHotpots);

			//does the hotspotname match anything we already have?
			if(_hotspotAreas.Count > 0)
			{

				foreach(string name in _hotspotAreas)
				{

					if(hotspotName == name )
					{
						Debug.Log ("Got hotspot: " + hotspotName);
						hotspotName = string.Empty; //if it's already selected, erase it
					}
				}

				//we haven't matched an existing item
				if(hotspotName != string.Empty )
				{

					return hotspotName; //don't need to check again
				}
			}
		}

		return hotspotName;


	}



	protected Hotspot AddHotspotPoint( Transform parentTransform, string hotspotName, HotspotLevel level, BaseCharacterController owner, HotspotShapeSpecs specs, string hotspotModel = "" )
	{
		//find the attach point so we can attach our hotspot
		string findString = "model:" + "hotspots/" + "model:" + hotspotName ;


		Transform foundTransform = parentTransform.Find( "model/" + findString );

		if( foundTransform == null )
		{
			//not found just use the default in our container
			Debug.LogWarning("BaseAttachShape: no attach point found that is named " + findString );
			// A missing attach point falls back to the parent itself instead of failing.
			foundTransform = parentTransform;
	
		}

		Hotspot hotspot = null;
		if( hotspotModel == string.Empty )
		{
			hotspot = HotspotBuilder.CreateHotspot( level, specs.hitType );
		}
		else
		{
			GameObject hotspotObj = (GameObject)Object.Instantiate(AssetLoader.Load("Combat/Hotspots/" + hotspotModel, 
			                                                                        typeof(GameObject)), 
			                                                       new Vector3(), 
			                                                       Quaternion.identity);
			
			hotspot = hotspotObj.GetComponent<Hotspot>();
		}

		// A hotspot prefab with its own level keeps it; only None is replaced by the requested
		// level.
		if( hotspot._level == HotspotLevel.None )
		{
			hotspot._level = level;
		}

		//now add our attachment
		StayAttachedController hotspotAttacher = hotspot.gameObject.AddComponent<StayAttachedController>();
		hotspotAttacher.SetHotspotAttachmentPoint( foundTransform.gameObject, hotspot );
		
		hotspot.SetOwner( owner );

		return hotspot;
	}




}
