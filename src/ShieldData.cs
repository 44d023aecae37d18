/*
 * Mountable item data that adds an Ability for the shield's defense.
 */
using UnityEngine;

[AddComponentMenu("Items/Shield")]
public class ShieldData : MountableData
{
    public Ability      _shieldDefense;

    public ShieldData()
    {
    }
}
