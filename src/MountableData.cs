/*
 * Inspector-set description of an equippable item: display name, mount location, type, level
 * needed, icon, stat lines, flavour and tier text, passive abilities and mask locations. Its Start
 * and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Items/Mountable")]
public class MountableData : MonoBehaviour
{
	public string			    _itemName;
	public MountLocation		_location;
	public MountType			_itemType;
    public int                  _levelNeeded;
	public Texture				_icon;
	public List<string>			_stats;
	public string				_flavorText;
	public string				_teirText;
    public List<PassiveAbility>		_passiveAbilities;
    public List<MountLocation>  _maskLocations;

	void Start()
	{
	
	}
	
	void Update()
	{
		
	}
}
