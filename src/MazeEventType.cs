/*
 * Names the kinds of maze events; the values are implicit, so each number follows declaration
 * order from zero.
 */
using UnityEngine;

public enum MazeEventType
{
    SecretAreaFound,
    EnemyEngaged,
    FightingEnemy,
    FleeEnemy,
    HitByHazard,
    TrapActivated,
    TrapDeactivated,
    DoorOpened,
    CollectCollectible,
    TimeChanged,
    TeleporterUsed,
    BarrelBroken,
    FellInPrecipice,
	HitByFireHazard,
	TookDamageByFireworks
}
