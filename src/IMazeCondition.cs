/*
 * Serializable unlock rule that checks the current player's items, XP or level, a maze's played
 * state, or the tracked platinum star count against _quantity, as chosen by _method.
 */
using UnityEngine;

[System.Serializable]
public class IMazeCondition
{
	public LockMethod _method;
	
	public string _description;
	
	public float _quantity;
	
	public bool IsConditionMet(Landmark ownedLandmark)
	{
		PlayerData player = GameManager.GetCurrentPlayer();

		switch(_method)
		{
		case LockMethod.Crystals:
			return (player.GetItemCount(ItemType.Crystal) >= _quantity);
		case LockMethod.Gold:
			return (player.GetItemCount(ItemType.Gold) >= _quantity);
		case LockMethod.XP:
			return (player.GetExperiencePoints() >= _quantity);
		case LockMethod.Level:
			return (player.GetLevel() >= _quantity);
		case LockMethod.PreviousMaze:
			// _quantity is floored to pick a maze by order, so 2.7 selects order 2.
			int position = Mathf.FloorToInt(_quantity);
			MazeLevel level = ownedLandmark.GetLevelByOrder(position);
			
			// If no maze has that order, the condition counts as met.
			if(level == null)
			{
				return true;
			}

			return level.HasBeenPlayed();
		case LockMethod.PlatinumStars:
			
			int numPlatinum = StatsTracker.GetInstance()._mazePlatinumStars;
			
			return (numPlatinum >= _quantity);
		}

		// Any method without a case here falls through to false.
		return false;
	}
}
