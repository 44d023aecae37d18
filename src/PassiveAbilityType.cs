/*
 * Enumerates passive ability kinds with implicit values from zero, so CombatDealDamagePercIncrease
 * is 0 and WeaponAttackPercDecreaseForPlayer is 20.
 */
using UnityEngine;

public enum PassiveAbilityType
{
    CombatDealDamagePercIncrease,
    CombatTakeDamagePercDecrease,
    XPIncrease,
    Dodge,
    Shield,
    GodModeCheat,
    GoldPercIncrease,
    NegateDamagePerc,
    MaxHealthIncrease,
    MoveSpeedPercChange,
    DecreasedFOGReveal,
    DamageFromHazardsPercChange,
    DamageFromFirePercChange,
    EnemyAggroRangePercChange,
    SwipeDamagePercChange,
    TapDamagePercChange,
    TapNHoldDamagePercChange,
    SurpriseAttackChance,
    LowAlphaFog,
    SkeletonKey,
    /// <summary>
    /// Appending after this member keeps every earlier value unchanged, while inserting above it
    /// shifts them.
    /// </summary>
    WeaponAttackPercDecreaseForPlayer
}
