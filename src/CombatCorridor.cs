/*
 * Finds the points for one combat side by child path under this object and returns every
 * CharacterTarget beneath that point. For example, isPlayer true with sequenceNumber 2 looks up
 * "PlayerPoints/Transform2".
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Corridor")]
public class CombatCorridor : MonoBehaviour 
{
	public List<CharacterTarget> GetCharacterTargets(bool isPlayer, int sequenceNumber)
	{
		string parentTransformName;
		
		if (isPlayer)
		{
			parentTransformName = "PlayerPoints";
		}
		else
		{
			parentTransformName = "EnemyPoints";
		}
		
		Transform combatTransform = this.transform.Find(parentTransformName + "/Transform" + sequenceNumber);
		if (combatTransform == null)
		{
			// A missing point yields null rather than an empty list, so callers must check for
			// null.
			return null;
		}
		
		List<CharacterTarget> myTargets = new List<CharacterTarget>();
		
		CharacterTarget[] targets = combatTransform.gameObject.GetComponentsInChildren<CharacterTarget>();
		myTargets.AddRange(targets);
		
		return myTargets;
	}
}
