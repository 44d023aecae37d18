/*
 * Names the kinds of stat events in lower camel case, valued implicitly from 0 through 10.
 */
using UnityEngine;

public enum StatEventType
{
    dungeonsCompletedChanged,
    goldChanged,
    boastingComplete,
    monsterKilled,
    chestOpened,
    artifactFound,
    artifactSetFound,
    gotPlatinum,
    foundWeapon,
    foundArmor,
    upgradeItem
}
