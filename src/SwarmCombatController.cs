/*
 * Builds a swarm enemy out of many SwarmCharacterController objects, splits them into waves and
 * releases one wave at a time. InitializeForCombat creates _numEnemies copies, gives each wave
 * two, then spreads the rest at random, weighted toward later waves and capped per wave. Objects
 * sit in _swarmObjects in wave order, so a wave is the slice starting at the sum of the earlier
 * wave counts. ReleaseNextWave and DestroyEnemiesForWave work on that slice, and the current wave
 * index comes from SwarmData.
 */
using UnityEngine;
using System.Collections.Generic;

[ RequireComponent(typeof(SwarmData)) ]
[ AddComponentMenu("Combat/Characters/Swarm") ]
public class SwarmCombatController : CharacterCombatController
{
	/// <summary>
	/// When true, each object spawns as soon as it is created; otherwise it stays inactive until
	/// its wave is released.
	/// </summary>
	public bool _spawnAllAtOnce = false;
	public int _maxSpawnsAtOnce = 7; // current battlestate menu(the one with the number under the enemy sprite) maxes
									 // at 10 so i had to limit it at 7 so there is no break in combat.
	private List<SwarmCharacterController> _swarmObjects;
	/// <summary>
	/// Enemy count per wave; summing earlier entries gives a wave's start index in _swarmObjects.
	/// </summary>
	private List<int> _waveCounts;
	public float _weaponRating;
	private SwarmData _data;

	public override void InitializeForCombat()
	{
		DoInit();
		
		InitializeBaseCharacter();
		
		_waveCounts = new List<int>();
		_swarmObjects = new List<SwarmCharacterController>();
		
		_data = (SwarmData)GetCharacterData();
		_data.InitializeCharacter();
		
		for(int i = 0; i < _data._numEnemies; i++)
		{
			GameObject swarmObject = (GameObject)Instantiate(_data._enemyType.gameObject);
			
			SwarmCharacterController swarmController = swarmObject.GetComponent<SwarmCharacterController>();
			swarmController.InitializeBaseCharacter();
			swarmController.SetCritical(false);
			
			_swarmObjects.Add(swarmController);
			
			if(_spawnAllAtOnce)
				swarmController.Spawn();
			else
				swarmObject.SetActiveRecursively(false);
		}
		// Each wave receives two enemies below, so fewer than twice the wave count leaves
		// stillNeeded negative and the distribution loop runs zero times; initialization continues
		// after the log.
		if(_data._numEnemies < (2 * _data._numWaves))
		{
			Debug.LogError("Swarm doesn't have enough enemies. Needs at least " + (2 * _data._numWaves) + " for " + _data._numWaves + " waves."); 
		}
		
		//so the code makes sure that each wave has more than 1 enemy
		int stillNeeded = _data._numEnemies;
		for(int i = 0; i < _data._numWaves; i++)
		{
			_waveCounts.Add (2);
			stillNeeded -= 2;
		}
		
		// Squared ramp used as a cumulative table: with 3 waves it is 0, 0.25, 1, so a random
		// value lands in later waves far more often. Wave 0 only gets a value of exactly 0. A
		// single wave takes every enemy.
		List<float> cdf = new List<float>();
		for(int i = 0; i < GetNumberWaves(); i++)
		{
			float val = GetNumberWaves() > 1 ? ((float)i / (float)(GetNumberWaves() - 1)) : 1f;
			val *= val;
			cdf.Add(val);
		}
		
		int leftForDistributions = stillNeeded;
		// Reseeds the global UnityEngine.Random state from the game time truncated to whole
		// seconds.
		UnityEngine.Random.seed = (int)Time.time;
		int numberBadTries = 0;
		// Example: 10 enemies in 3 waves start at 2, 2, 2 with 4 left over; against cdf 0, 0.25, 1
		// a draw of 0.1 goes to wave 1 and 0.6 to wave 2, so the counts could end at 2, 3, 5.
		for(int ranVal = 0; ranVal < leftForDistributions; ranVal++)
		{
			int distToUse = GetDistributionToUse(cdf, UnityEngine.Random.value);
			// A pick that lands on a wave already at _maxSpawnsAtOnce is redrawn by stepping
			// ranVal back. After 200 redraws in total the cap is ignored and every later pick is
			// accepted.
			if(numberBadTries < 200 && _waveCounts[distToUse] >= _maxSpawnsAtOnce)
			{
				++numberBadTries;
				--ranVal;
			}
			else
			{
				_waveCounts[distToUse]++;
			}
		}
		int testSum = 0;
		for(int i = 0; i < GetNumberWaves(); i++)
			testSum += _waveCounts[i];
		// Reaching 200 redraws means the cap could not hold, so the per-wave counts are logged.
		if(numberBadTries >= 200)
		{
			Debug.LogWarning("The number of spawn enemies is too much for the waves. Enemies:" + _data._numEnemies + " Waves: " + _data._numWaves);
			for(int i = 0; i < GetNumberWaves(); i++)
				Debug.Log("Wave: " + i + " has " + _waveCounts[i] + " enemies.");
		}
		ISwarmShape swarmShape = gameObject.GetComponent<ISwarmShape>();
		if(swarmShape)
			swarmShape.PositionSwarmObjects(_swarmObjects);
	}

	/// <summary>
	/// The swarm can die only when no object is alive or still waiting inactive, and only once.
	/// </summary>
	public override bool CanDie ()
	{
		return (GetAliveSwarmObjects() <= 0) && !IsDead();
	}

	/// <summary>
	/// Plays the die animation on the child named model and sets health to zero.
	/// </summary>
	protected override void DoDie()
	{
		Transform tmp = transform.FindChild("model");
		tmp.GetComponent<Animation>().Play("die");
	
		GetCharacterData().SetHealth(0);
	}

	/// <summary>
	/// Returns the first index whose cumulative value is at or above the random value; for example,
	/// 0.4 against 0, 0.25, 1 gives 2. Returns -1 only if the value is above every entry.
	/// </summary>
	private int GetDistributionToUse(List<float> cdf, float ranValue)
	{
		for(int i = 0; i < cdf.Count; i++)
		{
			if(ranValue <= cdf[i])
				return i;
		}
		return -1;
	}
	
	public List<SwarmCharacterController> GetSwarmObjects()
	{
		return _swarmObjects;
	}
	
	public int GetCurrentWave()
	{
		return _data.GetCurrentWave();
	}
	
	/// <summary>
	/// Sums the counts of earlier waves: counts 2, 3, 5 with current wave 2 give start index 5.
	/// </summary>
	public int GetStartIndexForCurrentWave()
	{
		int total = 0;
		for(int i = 0; i < _data.GetCurrentWave(); i++)
		{
			total += _waveCounts[i];
		}
		return total;
	}
	
	public int GetEnemyCountForCurrentWave()
	{
		return _waveCounts[_data.GetCurrentWave()];
	}
	
	public SwarmCharacterController GetSwarmObject(int i)
	{
		return _swarmObjects[i];
	}
	
	public int GetNumSwarmObjects()
	{
		return _swarmObjects.Count;
	}
	
	/// <summary>
	/// True once the wave index from SwarmData has reached the number of waves.
	/// </summary>
	public bool FinishedAllWaves()
	{
		return _data.GetCurrentWave() >= _waveCounts.Count;
	}
	
	public void AdvanceWave()
	{
		_data.AdvanceWave();
	}
	
	public int GetNumberWaves()
	{
		return _data._numWaves;
	}
	
	/// <summary>
	/// A critical enemy is added to the current wave's count and inserted at the wave's start
	/// index, so it leads the wave and shifts every later object by one. The loop then activates
	/// and spawns each object in the slice unless all were spawned at creation.
	/// </summary>
	public List<SwarmCharacterController> ReleaseNextWave(bool createCritical)
	{
		int startIndex = GetStartIndexForCurrentWave();
		ISwarmShape swarmShape = gameObject.GetComponent<ISwarmShape>();
		if(createCritical)
		{
			_waveCounts[_data.GetCurrentWave()]++;
			GameObject swarmObject = (GameObject)Instantiate(_data._criticalEnemyType.gameObject);
			
			SwarmCharacterController swarmController = swarmObject.GetComponent<SwarmCharacterController>();
			swarmController.InitializeBaseCharacter();
			swarmController.SetCritical(true);
			
			if(swarmShape)
				swarmShape.PositionSwarmObject(swarmController);
			_swarmObjects.Insert(startIndex, swarmController);
			if(_spawnAllAtOnce)
				swarmController.Spawn();
			
		}
		
		List<SwarmCharacterController> groupAttack = new List<SwarmCharacterController>();
		for(int i = 0; i < GetEnemyCountForCurrentWave(); i++)
		{	
			SwarmCharacterController swarmController = GetSwarmObject(i + startIndex);
			groupAttack.Add(swarmController);
			if(swarmShape)
				swarmShape.PrepareSwarmObjectToAttack(swarmController);
			if(!_spawnAllAtOnce)
			{
				swarmController.gameObject.SetActiveRecursively(true);
				swarmController.Spawn();
			}
		}
		return groupAttack;

	}

	/// <summary>
	/// Destroys the current wave's objects that are still alive, skipping those already destroyed.
	/// </summary>
	public void DestroyEnemiesForWave()
	{
		int startIndex = GetStartIndexForCurrentWave();
		for(int i = 0; i < GetEnemyCountForCurrentWave(); i++)
		{
			SwarmCharacterController swarmController = GetSwarmObject(i + startIndex);
			if(swarmController == null)
				continue;
			if(!swarmController.IsDead())
				Destroy(swarmController.gameObject);
		}
	}

	/// <summary>
	/// Inactive objects count as alive because they belong to waves not yet released; destroyed
	/// entries are skipped.
	/// </summary>
	public int GetAliveSwarmObjects()
	{
		int numAlive = 0;
		foreach(var swarmObject in _swarmObjects)
		{
			if(swarmObject == null)
				continue;
			
			if(!swarmObject.gameObject.active)
			{
				numAlive++;
				continue;
			}
					
			if(!swarmObject.IsDead())
				numAlive++;
		}
		return numAlive;
	}

	public void KillAllEnemies()
	{
		foreach(var swarmObject in _swarmObjects)
		{
			if(swarmObject == null)
				continue;
			
			// if its inactive, we usually want to destroy it instead
			if(!swarmObject.gameObject.active)
			{
				Destroy (swarmObject.gameObject);
			}
			
			if(!swarmObject.IsDead())
				swarmObject.Kill();
		}
	}

	/// <summary>
	/// Only objects that still exist, are not dead and are active receive a combat update.
	/// </summary>
	protected override void DoCombatUpdate()
	{
		int i = 0;
		foreach(var swarmObject in _swarmObjects)
		{	
			i++;
			if(swarmObject == null)
				continue;
			
			if(swarmObject.IsDead())
				continue;
			
			if(!swarmObject.gameObject.active)
				continue;
			
			swarmObject.CombatUpdate();
		}
	}
}
