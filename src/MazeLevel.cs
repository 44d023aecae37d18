using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ("Region Map/Maze Level")]
public class MazeLevel : MonoBehaviour 
{
	// Can they go here yet?
	public bool _isLocked		   				= true;
	
	// the name as they will see it
	public string _mazeName;
	
	// the name of the scene to go play this in
	public string _sceneName;
	
	// What order do we play these in?
	public int _orderNumber			   			= 0;
	
	// Whether they've gone here before
	public bool _hasBeenPlayed		   			= false;
	
	// managed by the level to support score overviews
	public int _numNonFarmable		   			= 0;
	/// <summary>
	/// Reset in Awake; restored from saved state through SetNonFarmableAcquired.
	/// </summary>
	private int _nonFarmableAcquired		    	= 0;
	
	// We gotta give you... some conditions
	// Conditions all have custom inspectors
	public IMazeCondition _condition	   			= null;
	
	// These are based on the character... so
	public List<Boasting> _boastings 	   			= null;
	
	// For generator levels we need to know some things...
	public int _mazeLevel				   			= 0;
	public int _mazeGoldBudget 			   			= 0;
	
	private bool _platinumReceived		   			= false;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () 
	{
		_nonFarmableAcquired = 0;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Sets the platinum collection reward received.
	/// </summary>
	/// <param name='rec'>
	/// If set to <c>true</c> rec.
	/// </param>
	public void SetPlatinumReceived( bool rec )
	{
		_platinumReceived = rec;
	}
	
	/// <summary>
	/// Return whether the platinum reward has been received
	/// </summary>
	/// <returns>
	/// The platinum received.
	/// </returns>
	public bool WasPlatinumReceived()
	{
		return _platinumReceived;
	}
	
	/// <summary>
	/// Notifies the maze that I have acquired qty number of non farmable items
	/// </summary>
	/// <param name='qty'>
	/// Qty.
	/// </param>
	public void AcquireNonFarmable( int qty )
	{
		_nonFarmableAcquired += qty;
		
		if( _nonFarmableAcquired > _numNonFarmable )
		{
			// Clamped to the total, so extra pickups never push progress above the non-farmable
			// share.
			_nonFarmableAcquired = _numNonFarmable;
		}
	}
	
	/// <summary>
	/// Sets the non farmable acquired due to saved character state
	/// </summary>
	/// <param name='qty'>
	/// Qty.
	/// </param>
	public void SetNonFarmableAcquired( int qty )
	{
		_nonFarmableAcquired 	= qty;
		
		if( _nonFarmableAcquired > _numNonFarmable )
		{
			_nonFarmableAcquired = _numNonFarmable;
		}
		
		// Checked after the upper clamp, so a negative total also yields 0.
		if( _nonFarmableAcquired < 0 )
		{
			_nonFarmableAcquired 	= 0;
		}
	}
	
	/// <summary>
	/// Returns the number of non farmable items finished
	/// </summary>
	/// <returns>
	/// The non farmable acquired.
	/// </returns>
	public int GetNonFarmablesAcquired()
	{
		return _nonFarmableAcquired;
	}
	
	/// <summary>
	/// Retrieves the list of all boastings associated with the level
	/// </summary>
	public List<Boasting> GetBoastings()
	{
		return _boastings;
	}
	
	/// <summary>
	/// Return the stored condition on playing the maze, or null if the maze has no condition.
	/// </summary>
	public IMazeCondition GetCondition()
	{
		return _condition;
	}
	
	/// <summary>
	/// Returns the level's description, taken from its condition
	/// </summary>
	public string GetDescription()
	{
		string description = string.Empty;
		
		if( _condition != null )
		{
			return _condition._description;
		}
		
		return description;
	}
	
	/// <summary>
	/// Calculates a percentage of the levels successes
	/// </summary>
	public float GetProgress()
	{
		// Boastings are weighed at 75%
		// Platinum at 10%
		// Non-Farmables are 15%
		bool includeBoastings	= _boastings.Count > 0;
		// The reward weight depends on boastings, not on platinum, so a level without boastings
		// earns nothing for platinum.
		float boastingWeight 	= includeBoastings ? .75f : 0;
		float rewardWeight		= includeBoastings ? .10f : 0;
		float nonFarmableWeight	= _numNonFarmable > 0 ? .15f : 0;
		
		float boastingProgress 	= PercentageBoastingsComplete() * boastingWeight;
		float rewardProgress	= _platinumReceived ? rewardWeight : 0;
		float nonFarmProgress	= PercentageNonFarmablesAcquired() * nonFarmableWeight;
		
		float emptyWeight		= boastingWeight + rewardWeight + nonFarmableWeight;
		
		
		// The leftover weight goes to having played. With boastings and non-farmables, played, 2
		// of 4 boastings and 3 of 6 non-farmables: 0.375 + 0.075 + 0 = 0.45. Playing alone counts
		// for 1 when there are neither boastings nor non-farmables.
		float finishedProgress	= _hasBeenPlayed ? (1 - emptyWeight) : 0;
		
		float total = boastingProgress + rewardProgress + nonFarmProgress + finishedProgress;
		
		return total;
	}
	
	/// <summary>
	/// Calculates the percentage of non farmables acquired.
	/// </summary>
	/// <returns>
	/// The non farmables acquired.
	/// </returns>
	float PercentageNonFarmablesAcquired()
	{
		if( _numNonFarmable <= 0 )
		{
			return 0;
		}
		
		return (float) _nonFarmableAcquired / _numNonFarmable;
	}
	
	/// <summary>
	/// Returns the number of boasting quests successfully completed
	/// </summary>
	public int GetBoastingsCompleted()
	{
		int boastingsComplete = 0;
		
		// Throws if _boastings was never assigned; an empty list gives 0.
		if( _boastings.Count <= 0 )
		{
			return 0;
		}
		
		foreach( Boasting boast in _boastings )
		{
			if( boast._hasBeenCompleted )
			{
				boastingsComplete++;
			}
		}
		
		return boastingsComplete;
	}
	
	/// <summary>
	/// Returns the total number of possible boastings, complete or not
	/// </summary>
	public int GetNumBoastings()
	{
		return _boastings.Count;
	}
	
	/// <summary>
	/// Finds the percentage of boastings the player has successfully completed
	/// </summary>
	float PercentageBoastingsComplete()
	{
		int boastingsComplete	= GetBoastingsCompleted();
		
		if( _boastings.Count <= 0 )
		{
			return 0;
		}
		return (float)boastingsComplete / _boastings.Count;
	}
	
	/// <summary>
	/// Checks whether the level can be played by the current player based on its condition
	/// returns true if so, or if the maze has no condition. False otherwise
	/// </summary>
	public bool CanEnterMaze( Landmark ownerLandmark )
	{
		
		// No condition means it can always be played
		if( _condition == null )
		{
			return true;
		}
		
		// If the condition isn't met, it can't be played
		if( ! _condition.IsConditionMet( ownerLandmark ) )
		{
			return false;
		}
		
		return true;
	}
	
	public bool HasBeenPlayed()
	{
		return _hasBeenPlayed;
	}
	
	public void SetHasBeenPlayed( bool hasPlayed )
	{
		_hasBeenPlayed = hasPlayed;
	}
}
