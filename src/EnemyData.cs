/*
 * Enemy component that takes all its data and behaviour from CharacterData.
 */
using UnityEngine;

[AddComponentMenu("Combat/Characters/Enemy (only data)")]
public class EnemyData : CharacterData
{
}
