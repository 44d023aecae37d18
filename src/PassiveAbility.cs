/*
 * Describes one passive ability as a type plus a float value, gives it a display label, and maps
 * the value to an integer through a per-type table. setIntValues builds that table from
 * _abilityType and must run before getIntValue. getIntValue looks up _value in the table and
 * returns 0 when the value is not a key. Types with no table entries, and any value that is not
 * listed, therefore give 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
[AddComponentMenu("Abilities/Passive Ability")]
public class PassiveAbility {
	public PassiveAbilityType _abilityType;
	public float _value = 0;

	/// <summary>
	/// Built by setIntValues; it is null until then, so getIntValue throws NullReferenceException
	/// if called first.
	/// </summary>
	private Dictionary<float, int> valueDictionary;

	public void Start () {
	
	}
	
	public virtual void Init() {
	}
	
	public bool IsOfType(PassiveAbilityType type) {
		return _abilityType == type;
	}
	
	/// <summary>
	/// Types not listed in the switch keep the default label "Ability".
	/// </summary>
	public override string ToString () {
		string output = "Ability";
		
		switch(_abilityType) {
		case PassiveAbilityType.CombatDealDamagePercIncrease : output = "Weapon Rating "; break;
		case PassiveAbilityType.CombatTakeDamagePercDecrease : output = "Armor Rating "; break;
		case PassiveAbilityType.XPIncrease : 
			// A zero XP value is labelled with the generic "Ability" rather than "XP earned ".
			if(_value == 0)
			{
				output = "Ability";
			}
			else {
				output = "XP earned ";
			}
			break;	
		case PassiveAbilityType.Dodge : output = "Dodge Enabled"; break;
		case PassiveAbilityType.Shield : output = "Shield Enabled"; break;
		case PassiveAbilityType.GodModeCheat : output = "God Mode Enabled"; break;
		case PassiveAbilityType.GoldPercIncrease : output = "Gold Found "; break;
		case PassiveAbilityType.MaxHealthIncrease : output = "Health "; break;
		case PassiveAbilityType.MoveSpeedPercChange : output = "Movement Speed "; break;
		case PassiveAbilityType.DecreasedFOGReveal : output = "View Distance Low"; break;
		case PassiveAbilityType.DamageFromHazardsPercChange : output = "Hazard Damage "; break;
		case PassiveAbilityType.DamageFromFirePercChange : output = "Fire Damage "; break;
		case PassiveAbilityType.EnemyAggroRangePercChange : output = "-----------"; break;
		case PassiveAbilityType.SwipeDamagePercChange : output = "Sword Damage "; break;
		case PassiveAbilityType.TapDamagePercChange : output = "Spear Damage "; break;
		case PassiveAbilityType.TapNHoldDamagePercChange : output = "Magic Damage "; break;
		case PassiveAbilityType.SurpriseAttackChance : output = "Surprise Chance "; break;
		case PassiveAbilityType.LowAlphaFog : output = "Lighter Fog"; break;
		case PassiveAbilityType.SkeletonKey : output = "Open Any Door"; break;
		case PassiveAbilityType.NegateDamagePerc : output = "Luck "; break;
		}
		
		return output;
	}
	
	/// <summary>
	/// Rebuilds the table from scratch on every call, so it must run again after _abilityType
	/// changes. Types such as Dodge, Shield or SkeletonKey leave the table empty.
	/// </summary>
	public void setIntValues()  {
		valueDictionary = new Dictionary<float, int>();
		
		switch(_abilityType) {
		case PassiveAbilityType.CombatTakeDamagePercDecrease:
			// Keys are exact float values; a key added twice to one table would make
			// Dictionary.Add throw when this runs.
			valueDictionary.Add(-0.18f, 0);
			valueDictionary.Add(-0.15f, 1);
			valueDictionary.Add(-0.13f, 2);
			valueDictionary.Add(-0.12f, 3);
			valueDictionary.Add(-0.11f, 4);
			valueDictionary.Add(-0.10f, 5);
			valueDictionary.Add(-0.08f, 6);
			valueDictionary.Add(-0.06f, 7);
			valueDictionary.Add(-0.04f, 8);
			valueDictionary.Add(-0.02f, 9);
			
			valueDictionary.Add(0, 10 );
			valueDictionary.Add( 0.04f, 11);
			valueDictionary.Add( 0.05f, 12);
			valueDictionary.Add( 0.10f, 13);
			valueDictionary.Add( 0.11f, 14);
			valueDictionary.Add( 0.12f, 15);
			valueDictionary.Add( 0.13f, 16);
			valueDictionary.Add( 0.18f, 17);
			valueDictionary.Add( 0.20f, 18);
			valueDictionary.Add( 0.22f, 19);
			valueDictionary.Add( 0.24f, 20);
			valueDictionary.Add( 0.25f, 21);
			valueDictionary.Add( 0.28f, 22);
			valueDictionary.Add( 0.30f, 23);
			valueDictionary.Add( 0.44f, 24);
			valueDictionary.Add( 0.46f, 25);
			valueDictionary.Add( 0.48f, 26);
			valueDictionary.Add( 0.50f, 27);
			break;
		case PassiveAbilityType.Dodge:
			break;
		case PassiveAbilityType.Shield:
			break;
		case PassiveAbilityType.GodModeCheat:
			break;
		// Falls through, so XPIncrease and GoldPercIncrease share one table; for example, 0.25
		// maps to 8 for both.
		case PassiveAbilityType.XPIncrease:
		case PassiveAbilityType.GoldPercIncrease:
			valueDictionary.Add(0.025f, 1);
			valueDictionary.Add(0.035f, 2);
			valueDictionary.Add( 0.05f, 3);
			valueDictionary.Add(0.075f, 4);
			valueDictionary.Add(  0.10f, 5);
			valueDictionary.Add(0.125f, 6);
			valueDictionary.Add(  0.25f, 8);
			valueDictionary.Add(   0.5f, 10);
			break;
		case PassiveAbilityType.MaxHealthIncrease:
			break;
		case PassiveAbilityType.MoveSpeedPercChange:
			valueDictionary.Add(0.01f, 1);
			valueDictionary.Add(0.02f, 2);
			valueDictionary.Add(0.03f, 3);
			valueDictionary.Add(0.05f, 4);
			valueDictionary.Add(0.07f, 5);
			valueDictionary.Add(0.1f, 7);
			break;
		case PassiveAbilityType.DecreasedFOGReveal:
			break;
		// Hazard and fire damage share this table, whose results are negative; for example, -0.05
		// gives -2.
		case PassiveAbilityType.DamageFromHazardsPercChange:
		case PassiveAbilityType.DamageFromFirePercChange:
			valueDictionary.Add(-0.025f, -1);
			valueDictionary.Add( -0.05f, -2);
			valueDictionary.Add(-0.075f, -3);
			valueDictionary.Add(  -0.10f, -4);
			valueDictionary.Add(-0.125f, -5);
			valueDictionary.Add( -0.75f, -15);
			valueDictionary.Add(   -1.0f, -100);
			break;
		case PassiveAbilityType.EnemyAggroRangePercChange:
			break;
		// All three damage types share this table: -0.10 gives -10 and 1 gives 100.
		case PassiveAbilityType.SwipeDamagePercChange:
		case PassiveAbilityType.TapDamagePercChange:
		case PassiveAbilityType.TapNHoldDamagePercChange:
			valueDictionary.Add( -0.10f, -10);
			valueDictionary.Add(  0.01f, 1);
			valueDictionary.Add(  0.02f, 2);
			valueDictionary.Add(  0.03f, 3);
			valueDictionary.Add(  0.04f, 4);
			valueDictionary.Add(  0.05f, 5);
			valueDictionary.Add( 1, 100);
			break;
		case PassiveAbilityType.SurpriseAttackChance:
			valueDictionary.Add(  0.025f, 1);
			valueDictionary.Add(   0.05f, 2);
			valueDictionary.Add(  0.075f, 3);
			valueDictionary.Add(    0.10f, 4);
			valueDictionary.Add(  0.125f, 5);
			valueDictionary.Add(   0.25f, 8);
			break;
		case PassiveAbilityType.LowAlphaFog:
			break;
		case PassiveAbilityType.SkeletonKey:
			break;
		// Steps of 0.1 map to steps of 1, with 0 mapping to 10; for example, -0.30 gives 7 and 1.5
		// gives 25. Values 2.3 and 2.4 have no entry, so they give 0.
		case PassiveAbilityType.CombatDealDamagePercIncrease:
			valueDictionary.Add(-0.90f, 1);
			valueDictionary.Add(-0.80f, 2);
			valueDictionary.Add(-0.70f, 3);
			valueDictionary.Add(-0.60f, 4);
			valueDictionary.Add(-0.50f, 5);
			valueDictionary.Add(-0.40f, 6);
			valueDictionary.Add(-0.30f, 7);
			valueDictionary.Add(-0.20f, 8);
			valueDictionary.Add(-0.10f, 9);
			
			valueDictionary.Add( 0,  10);
			valueDictionary.Add( 0.10f, 11);
			valueDictionary.Add( 0.20f, 12);
			valueDictionary.Add( 0.30f, 13);
			valueDictionary.Add( 0.40f, 14);
			valueDictionary.Add( 0.50f, 15);
			valueDictionary.Add( 0.60f, 16);
			valueDictionary.Add( 0.70f, 17);
			valueDictionary.Add( 0.80f, 18);
			valueDictionary.Add( 0.90f, 19);
			valueDictionary.Add(   1.0f, 20);
			valueDictionary.Add(   1.1f, 21);
			valueDictionary.Add(   1.2f, 22);
			valueDictionary.Add(   1.3f, 23);
			valueDictionary.Add(   1.4f, 24);
			valueDictionary.Add(   1.5f, 25);
			valueDictionary.Add(   1.6f, 26);
			valueDictionary.Add(   1.7f, 27);
			valueDictionary.Add(   1.8f, 28);
			valueDictionary.Add(   1.9f, 29);
			valueDictionary.Add(     2, 30);
			valueDictionary.Add(   2.1f, 31);
			valueDictionary.Add(   2.2f, 32);

			valueDictionary.Add(   2.5f, 35);
			valueDictionary.Add(   3.0f, 40);
			
			break;
		case PassiveAbilityType.NegateDamagePerc:
			valueDictionary.Add(   0.05f, 3);
			valueDictionary.Add(    0.1f, 5);
			valueDictionary.Add(   0.15f, 7);
			break;
		}
	}
	
	/// <summary>
	/// Looks up _value by exact float equality, so it must equal one of the listed literals. Under
	/// CombatDealDamagePercIncrease, _value 0.5 gives 15 while 0.55 gives 0.
	/// </summary>
	public int getIntValue()  {
		int value = 0;
		
		if(valueDictionary.TryGetValue(_value, out value))
		{
			return value;
		}
		
		return 0;
	}
}
