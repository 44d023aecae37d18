using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Container for a type of hotspot. Used for moving with tweener as a group. Keeps track of the set of hotspots
/// created and how many have been destroyed or removed.
/// </summary>
[AddComponentMenu("Combat/Hotspot/Container")]
public class HotspotContainer : CombatEventSubject
{
	/// <summary>
	/// List of hotspots assigned to this container.
	/// </summary>
	private List<Hotspot> _hotspots;
	
	/// <summary>
	/// Whether the container was setup with a set of hotspots originally.
	/// </summary>
	private bool _wasFilled = false;

	/// <summary>
	/// If a player swipes over hotspot but doesn't truly destroy it, we need to keep track 
	/// of this.
	/// </summary>
	private bool _didRemoveWithoutHit = false;

	/// <summary>
	/// Random seed shared by the movers of all hotspots in this container so their movements are synchronized.
	/// </summary>
	private int _randomSeed;

	/// <summary>
	/// Whether the hotspot container has been finished and no more hotspots should be possible to be added to it.
	/// </summary>
	private bool _isFinished = false;

	/// <summary>
	/// Whether the container holds all hotspots or more may still be added.
	/// </summary>
	private bool _containsAllHotspots = true;

	/// <summary>
	/// Setup a container with a set of hotspots given in a list.
	/// </summary>
	/// <param name="hotspots">List of hotspots to include in this container.</param>
	/// <param name="isAllHotspots">Whether this contains all the hotspots for a transaction or we may add more.</param>
	public void Setup(List<Hotspot> hotspots, bool isAllHotspots = true)
	{
		// The list is kept by reference, not copied, so later removals change the caller's list
		// too.
		_hotspots = hotspots;

		// Generate some randomness for init state of the movers.
		_randomSeed = Environment.TickCount;

		// If the hotspots list was filled initially, mark this so we can empty if we remove all later on.
		if (_hotspots != null && _hotspots.Count > 0)
		{
			// A filled flag lets IsEmpty and AllDestroyed tell an emptied container apart from one
			// that never had hotspots.
			_wasFilled = true;
			foreach (Hotspot hotspot in hotspots)
			{
				// Hotspots become siblings of the container rather than children, so moving the
				// container does not move them by parenting.
				hotspot.transform.parent = this.transform.parent;
				hotspot.SetContainer(this);

				IHotspotMoveController[] movers = hotspot.GetMovers();
				if (movers != null)
				{
					foreach (IHotspotMoveController mover in movers)
					{
						// Each mover reseeds the global Unity random generator with the same seed,
						// so their initial moves draw the same numbers.
						mover.InitializeMover(_randomSeed);
					}
				}
			}
		}

		// When false, AddHotspot accepts more hotspots and AllHotspotsHit reports false until the
		// last one is added.
		_containsAllHotspots = isAllHotspots;
		_didRemoveWithoutHit = false;
	}

	/// <summary>
	/// Determines if a hotspot is in the container.
	/// </summary>
	/// <param name="hotspot">Hotspot to check if it is in this container.</param>
	/// <returns>True if the hotspot is in the list of hotspots for this container otherwise false.</returns>
	public bool Contains(Hotspot hotspot)
	{
		// Throws if Setup was never called, since the list is null until then.
		return _hotspots.Contains(hotspot);
	}

	/// <summary>
	/// Add a hotspot to this container, initialize the necessary parts of the hotspot.
	/// </summary>
	/// <param name="hotspot">Hotspot to add to this container.</param>
	/// <param name="lastHotspot">Whether this is the last hotspot and no more can be added after it.</param>
	/// <returns></returns>
	public bool AddHotspot(Hotspot hotspot, bool lastHotspot = false)
	{
		// Adding is refused once the container is marked complete by Setup, a last-hotspot add, or
		// Finish.
		if (_containsAllHotspots)
		{
			Debug.LogError("HotspotContainer: attempting to add new hotspot when it was marked as finished.");
			return false;
		}

		_hotspots.Add(hotspot);
		hotspot.transform.parent = this.transform.parent;
		hotspot.SetContainer(this);

		IHotspotMoveController[] movers = hotspot.GetMovers();
		if (movers != null)
		{
			foreach (IHotspotMoveController mover in movers)
			{
				mover.InitializeMover(_randomSeed);
			}
		}

		// Passing lastHotspot true closes the container to further additions.
		_containsAllHotspots = lastHotspot;
		_wasFilled = true;
		return true;
	}

	/// <summary>
	/// Removes a hotspot from the container by deleting it from it's list. If removed while the hotspot is running it's destroy animation then we can assume it
	/// was hit, otherwise it was not hit and it was missed if it CanBeHit otherwise it was just not destroyed. If the all the hotspots are destroyed we send an event alerting all
	/// classes we are done and to stop any timers and stop icon sliders.
	/// </summary>
	/// <param name="hotspot">Hotspot to be removed from this container.</param>
	/// <returns>True if removed otherwise false.</returns>
	public bool RemoveHotspot(Hotspot hotspot)
	{
		// Remove returns false for a hotspot not in the list, so a second removal sends no event.
		if (_hotspots.Remove(hotspot))
		{
			// If the hotspot was removed prior to being deleted, we know it didn't get hit by the player
			// so we will send a miss event.
			if (!hotspot.IsDestroyed())
			{
				GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();

				// Hotspot deleted means the hotspot went off the screen before the player could hit it.
				if (hotspot.CanBeHit())
				{
					// Still hittable and not destroyed means it was removed without the player
					// touching it.
					combatEvent.Init(CombatEventType.HotspotDeleted);
				}
				// This is primarily for if player removes combat mode too soon...
				else
				{
					combatEvent.Init(CombatEventType.HotspotMissed);
				}
				combatEvent.SetSource(hotspot);
				combatEvent.SetTarget(hotspot._level);
				NotifyListeners(combatEvent, true);
				// One removal without a hit stops AllHotspotsHit from ever returning true for this
				// container.
				_didRemoveWithoutHit = true;
			}
			// Otherwise it was destroyed by hitting it, send hit event.
			else
			{
				GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
				combatEvent.Init(CombatEventType.HitHotspot);
				combatEvent.SetSource(hotspot);
				combatEvent.SetTarget(hotspot._level);
				NotifyListeners(combatEvent, true);

				// Check that we should finish...note that the container isn't technically empty until all have completed
				// their hotspots though, so we're expecting this to be called a lot while some are still watching doing
				// their animations.
				if (AllHotspotsHit())
				{
					// Finish ignores repeat calls, so several destroyed hotspots reaching this
					// point send AllSpotsHit only once.
					Finish(true);
				}
			}
				
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Returns whether this container was filled with hotspots by being setup.
	/// </summary>
	/// <returns>True if it was setup correctly with hotspots otherwise false.</returns>
	public bool WasFilled()
	{
		return _wasFilled;
	}

	/// <summary>
	/// Checks the hotspots in the container to see if any are marked as deleted, if so removes them
	/// from this container.
	/// </summary>
	public void CheckForDeletedHotspots()
	{
		if (_hotspots == null || _hotspots.Count <= 0)
		{
			return;
		}

		bool wasDeleted = false;
		int size = _hotspots.Count;
		// RemoveHotspot changes the list, which would break the foreach enumerator, so each pass
		// removes one hotspot and restarts; at most Count passes.
		for (var i = 0; i < size; i++)
		{
			foreach (Hotspot hotspot in _hotspots)
			{
				if (hotspot.IsDestroyed())
				{
					this.RemoveHotspot(hotspot);
					wasDeleted = true;
					break;
				}
			}

			// Stop once a pass finds nothing to delete.
			if (!wasDeleted)
			{
				// wasDeleted is never reset inside the loop, so after the first removal this break
				// is never taken and all passes run.
				break;
			}
		}
	}

	/// <summary>
	/// Hides all the hotspots within this container.
	/// </summary>
	public void DisableHotspots()
	{
		if (_hotspots == null || _hotspots.Count <= 0)
		{
			return;
		}

		foreach (Hotspot hotspot in _hotspots)
		{
			hotspot.HideHotspot();
		}
	}

	/// <summary>
	/// Shows all hotspots within this container and allows them to be hit again.
	/// </summary>
	public void EnableHotspots()
	{
		if (_hotspots == null || _hotspots.Count <= 0)
		{
			return;
		}

		foreach (Hotspot hotspot in _hotspots)
		{
			hotspot.ShowHotspot();
		}
	}

	/// <summary>
	/// At the end of the turn or combat, we delete all the hotspots in the container.
	/// </summary>
	public void DeleteHotspots()
	{
		if (_hotspots == null || _hotspots.Count <= 0)
		{
			return;
		}
		
		int size = _hotspots.Count;
		// DeleteHotspot removes the hotspot from this list, so index 0 is always the next one;
		// Count is taken first because the list shrinks.
		for (var i = 0; i < size; i++)
		{
			Hotspot hotspot = _hotspots[0];
			hotspot.DeleteHotspot();
		}

		// Clearing also drops any hotspot that had no container reference and so was not removed
		// by DeleteHotspot.
		_hotspots.Clear();
		_wasFilled = false;
	}

	/// <summary>
	/// Return the list of hotspots in this container.
	/// </summary>
	/// <returns></returns>
	public List<Hotspot> GetHotspots()
	{
		return _hotspots;
	}

	/// <summary>
	/// Is the container empty?
	/// </summary>
	/// <returns>True if the container has been setup with hotspots and now has none otherwise false.</returns>
	public bool IsEmpty()
	{
		// A container never filled is not empty by this test even when its list has no items.
		if (WasFilled() && _hotspots.Count <= 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns whether the container was setup with the expectation of containing all hotspots (see Setup flag) and has been emptied already.
	/// </summary>
	/// <returns>Emptied so are all destroyed.</returns>
	public bool AllDestroyed()
	{
		if (WasFilled() && _hotspots.Count <= 0 && _containsAllHotspots)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks if there are any hotspots remaining in the container and if they are all of type bad otherwise returns false.
	/// </summary>
	/// <returns></returns>
	public bool AllHotspotsHit()
	{
		// Returns false while more hotspots may still arrive, or after any hotspot was removed
		// without a hit.
		if (_didRemoveWithoutHit || !_containsAllHotspots)
		{
			return false;
		}

		// If it was empty to begin with, return false.
		if (WasFilled())
		{
			if (_hotspots.Count <= 0)
			{
				return true;
			}
		}
		else
		{
			return false;
		}

		// Check all hotspots have been destroyed, if even one isn't then return false.
		foreach (Hotspot hotspot in _hotspots)
		{
			// Bad hotspots are not required to be destroyed for the set to count as fully hit.
			if (!hotspot.IsDestroyed() && hotspot._level != HotspotLevel.Bad)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Marks the finish on the container and notifies that it is done if successful (meaning complete, not that it
	/// was destroyed or missed ... we're assuming user wanted to hit all hotspots).
	/// </summary>
	public void Finish(bool success)
	{
		if (_isFinished)
		{
			return;
		}

		// Finishing also closes the container to further AddHotspot calls, even when success is
		// false.
		_containsAllHotspots = true;
		_isFinished = true;
		if (success)
		{
			GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
			combatEvent.Init(CombatEventType.AllSpotsHit);
			combatEvent.SetSource(this);
			NotifyListeners(combatEvent, true);
		}
	}
}
