/*
 * Mountable item data with attack abilities and a two-handed flag. It derives a character class
 * from its attacks' hit types.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Items/Weapon")]
public class WeaponData : MountableData
{
	public List<Ability>				_attacks;
	public bool									_isTwoHanded;

    public WeaponData()
    {
    }
    
    public CharacterClass GetCharacterClass()
    {
        // Running sum: the first non-zero hit type sets it, and each later type unequal to the sum
        // adds 1 plus that type. E.g. types 1 then 2 give 1, then 4.
        int classification = 0;
        
        foreach( Ability a in _attacks )
        {
            IHotspotHitController controller = a.gameObject.GetComponent<IHotspotHitController>();
            
            if( classification != (int)controller.GetHitType() )
            {
                if( classification != 0 )
                {
                    classification += 1 + (int)controller.GetHitType();
                }
                else
                {
                    classification += (int)controller.GetHitType();
                }
            }
        }
        
        // Sums outside 1 to 6, including no attacks, fall back to Sword.
        if( classification < 1 || classification > 6 )
        {
            return CharacterClass.Sword;
        }
        
        return (CharacterClass)classification;
    }
}
