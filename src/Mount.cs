/*
 * Defines mount locations and mount categories as enums with explicit integer values.
 */
using UnityEngine;

public enum MountLocation
{
    /// <summary>
    /// Explicit numbers keep each value fixed even if members are reordered.
    /// </summary>
    Head = 0,
    Torso = 1,
    Legs = 2,
    Feet = 3,
    Hands = 4,
    Rings = 5,
    Necklace = 6,
    Hair = 7,
    Eyes = 8,
    EyeBrows = 9,
    Mouth = 10,
    Weapons = 11,
    Shields = 12,
    Hands_Forearm = 13
}

public enum MountType
{
    Armor = 0,
    Weapon = 1,
    Shield = 2,
    Equipment = 3,
    AvatarElement = 4
}
