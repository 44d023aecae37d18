/*
 * Serializable record of one boast: its type, wager, rewards, and the BoastingCondition that
 * GetStatus reads its current status from.
 */
using UnityEngine;

[System.Serializable()]
public class Boasting
{
	public BoastingType _boastingType;
	public bool _hasBeenCompleted ;
	public string _name;
	public string  _flavorText;
	public int _wagerAmount; 
	public int _goldReward;
	public int _xpReward;
	public UnlockableItem _itemReward;
	public BoastingCondition _condition;

	public Boasting()
	{
		
	}
	
	public BoastingStatus GetStatus()
	{
		return _condition.GetCurrentStatus();
	}
}
