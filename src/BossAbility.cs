/*
 * Ability component that adds one public _playFire flag to the base class.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Boss Ability")]
public class BossAbility : Ability
{
	public bool _playFire;
}
