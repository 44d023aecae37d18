/*
 * Groups artifact items into a set that IsComplete treats as finished once every item's isVisible
 * flag is set. FinishSet then grants the gold and XP rewards, unlocks the reward item and shows
 * its popup. FinishSet does not check IsComplete itself, so callers decide when to call it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactSet : MonoBehaviour
{
	public List<UnlockableItem> _artifacts;
	public int _goldReward;
	public int _XPreward;
	public UnlockableItem _itemReward;
	public string _setName;
	public string _flavorText;

	public bool Contains(UnlockableItem item)
	{
		if (_artifacts.Contains(item))
			return true;
		return false;
	}
	public UnlockableItem GetItemByName(string name)
	{
		foreach (var v in _artifacts)
		{
			// Matches on the Unity object name and returns the first match, or null if none
			// matches.
			if (v.name == name)
				return v;
		}
		return null;
	}
	public void FinishSet()
	{
		var player = GameManager.GetCurrentPlayer();
		player.AddGold(_goldReward);
		player.AddExperiencePoints(_XPreward, false);
		_itemReward.isUsable = true;
		_itemReward.isVisible = true;
		var artifactPopup = NonFarmablePopup.CreatePopup(_itemReward, false);
		artifactPopup.SetDisclaimerText("Great Job!");

        StatsTracker.GetInstance().artifactSetComplete();
	}
    public bool IsComplete()
    {
        // An empty artifact list counts as complete.
        foreach (var v in _artifacts)
        {
            if (!v.isVisible)
                return false;
        }
        return true;
    }
}
