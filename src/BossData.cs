using UnityEngine;
using System.Collections.Generic;
using System;	//For serialization

[System.Serializable]
public class AttackList {
	public List<string> _attacks = null;
}

[AddComponentMenu("Combat/Characters/Boss (only data)")]
public class BossData : CharacterData {
	public List<float> _transformLevels = null;
	
	public const int MAX_TRANSFORMATIONS = 3;
	
	// _attacksPerLevel[i] is a list of attacks for level i+2 of the boss (notice there is no attack list for the first level).
	// If a boss hasn't transformed to the level corresponding to the given list (there are less lists in the _attacksPerLevel 
	// array than transforms in the boss), the levels beyond what are defined use the last list.
	public List<AttackList> _attacksPerLevel = null;
	
	/// <summary>
	/// A null list counts as zero transformations.
	/// </summary>
	public int GetNumberTransformations() {
		return _transformLevels == null ? 0 : _transformLevels.Count;
	}
	
	/// <summary>
	/// Level above the defined lists uses the last list. A null or empty _attacksPerLevel throws.
	/// </summary>
	public List<string> GetAttacksForLevel(int level) {
		if (level >= _attacksPerLevel.Count) {
			return _attacksPerLevel[_attacksPerLevel.Count - 1]._attacks;
		} else {
			return _attacksPerLevel[level]._attacks;
		}
	}
}
