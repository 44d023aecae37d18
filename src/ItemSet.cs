using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemSet
{
	public List<MountableData> _itemsInSet; //list to hold all items that are in the set 
	public List<PassiveAbility> _passiveAbiltiesForWholeSet; //list of passive abilities for the whole set
}
