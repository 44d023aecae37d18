using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reveals a built shape's hotspots over time, in order, each at its own delay.
/// </summary>
public class BuiltShapeController : MonoBehaviour 
{
	private BuiltShape _shape;
	private HotspotShapeSpecs _hotspotSpecs;
	private int _lastHotspot;
	private float _totalTime;
	private bool _isDone;
	
	private float _nextDelay;

	private List<int> _usedHotspotList;
	
	public void Initialize(BuiltShape shape, HotspotShapeSpecs hotspotSpecs)
	{
		_shape = shape;
		_hotspotSpecs = hotspotSpecs;
		_lastHotspot = -1;
		_totalTime = 0.0f;
		_isDone = false;

		// Build list of what hotspots are actually used
		BuildUsedHotspotList();
		
		_nextDelay = GetNextDelay();
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Fixed hotspots for the difficulty are kept, then the level's quota of good and bad random
	/// ones is drawn without repeats; the counts must not exceed the candidates, or indexing fails.
	/// </summary>
	private void BuildUsedHotspotList()
	{
		_usedHotspotList = new List<int>();

		// Lists to keep track of locations of each type
		List<int> usedHotspots = new List<int>();
		List<int> goodRandomHotspots = new List<int>();
		List<int> badRandomHotspots = new List<int>();

		// Loop through all possible hotspots
		for (int i = 0; i < _shape.GetNumberHotspots(); i++)
		{
			// Make sure it is available on this level
			if (IsHotspotAddable(i))
			{
				// If it's random, push it back and hope for the best
				if (_shape.IsHotspotRandom(i))
				{
					if (_shape.IsHotspotBad(i))
					{
						badRandomHotspots.Add(i);
					}
					else
					{
						goodRandomHotspots.Add(i);
					}
				}
				else
				{
					// Otherwise, just copy it over!
					usedHotspots.Add(i);
				}
			}
		}
		
		// Determine how many randoms there can be
		int randomCount = _shape.GetRandomCountForLevel(_hotspotSpecs.difficulty);
		int randomBadCount = _shape.GetBadRandomCountForLevel(_hotspotSpecs.difficulty);
		
		// Pick them...
		for (int i = 0; i < randomCount; i++)
		{
			int randomPick = Random.Range(0, goodRandomHotspots.Count);
			int chosenHotspot = goodRandomHotspots[randomPick];
			usedHotspots.Add(chosenHotspot);
			goodRandomHotspots.RemoveAt(randomPick);
		}
		
		// And the evil ones as well!
		for (int i = 0; i < randomBadCount; i++)
		{
			int randomPick = Random.Range(0, badRandomHotspots.Count);
			int chosenHotspot = badRandomHotspots[randomPick];
			usedHotspots.Add(chosenHotspot);
			badRandomHotspots.RemoveAt(randomPick);
		}
		
		_usedHotspotList.AddRange(usedHotspots);
	}
	
	private float GetNextDelay()
	{
		// Delay of the next hotspot in order; needs at least one used hotspot.
		return _shape.GetHotspotDelay(_usedHotspotList[_lastHotspot + 1]);
	}

	public bool IsDone()
	{
		return _isDone;
	}
	
	public List<Hotspot> AdvanceTime(float time)
	{
		if (_isDone)
		{
			return null;
		}
		
		List<int> hotspotsToCreate = new List<int>();
		
		_totalTime += time;
		
		// A negative delay halts release; several hotspots can be released in one call if their
		// delays have passed.
		while (_nextDelay >= 0 && _nextDelay <= _totalTime && !_isDone)
		{
			_lastHotspot++;
			
			if (_lastHotspot == _usedHotspotList.Count - 1)
			{
				_isDone = true;
			}
			else
			{
				_nextDelay = GetNextDelay();
			}

			hotspotsToCreate.Add(_lastHotspot);
		}
		
		List<Hotspot> hotspots = new List<Hotspot>();
		
		foreach(int id in hotspotsToCreate)
		{
			hotspots.Add(_shape.GetHotspot(_usedHotspotList[id], _hotspotSpecs.hitType));
		}

		return hotspots;
	}
	
	private bool IsHotspotAddable(int hotspot)
	{
		int level = _shape.GetHotspotSpreeLevel(hotspot) + 1;
		
		// A hotspot shows at its own spree level, stored zero-based, or at higher levels when it
		// is cumulative, e.g. level 1 cumulative appears at difficulty 1, 2 and 3.
		return ((level < _hotspotSpecs.difficulty && _shape.IsHotspotCumulative(hotspot)) || level == _hotspotSpecs.difficulty);
	}
}
