/*
 * Holds the state of one running attack: its Ability object, a finished flag, the hit controllers
 * cloned for input, and the hotspot container. Init must run first because it creates the
 * hit-controller list. StopCurrentAttack tears everything down and resets the fields so no attack
 * is held.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatAttack : ScriptableObject 
{
	// Initialized states
	public Ability _currentAttack;
	public bool _attackFinished;
	
	public List<IHotspotHitController> _hitControllers;
	public HotspotContainer _hotspotContainer;
	
	public void Init()
	{
		// Initialize data
		_currentAttack = null;
		_attackFinished = false;
		
		_hitControllers = new List<IHotspotHitController>();
		_hotspotContainer = null;
	}
	
	public bool IsAttackFinished()
	{
		return _attackFinished;
	}
	
	public void StopCurrentAttack()
	{
		// Input listeners and controller objects are released before the ability object is
		// destroyed.
		RemoveHotspots();
		
		// Clear current effects (particles, etc)
		GameObject.Destroy(_currentAttack.gameObject);
		
		_currentAttack = null;
		_attackFinished = false;
	}
	
	private void RemoveHotspots()
	{
		// Remove hit controllers
		if (_hitControllers.Count > 0)
		{
			foreach (IHotspotHitController hit in _hitControllers)
			{
				hit.Finish();
				InputManager.GetInstance().GetInput().RemoveListener(hit);
				
				GameObject.Destroy(hit.gameObject);
			}
		}
		
		// The list is cleared even when it was already empty, so a second call finds nothing left
		// to release.
		_hitControllers.Clear();
		
		if (_hotspotContainer != null)
		{
			_hotspotContainer.DeleteHotspots();
			_hotspotContainer.InitializeSubject();
			_hotspotContainer = null;
		}
	}
	
	public void CombatUpdate()
	{
		if (_hotspotContainer != null)
		{
			// Runs on every mechanic update and is skipped when no container is attached, for
			// example after RemoveHotspots set it to null.
			_hotspotContainer.CheckForDeletedHotspots();
		}
	}
}
