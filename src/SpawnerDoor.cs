/*
 * Plays the "open" animation on this object or a child when a switch is entered or toggled,
 * reporting success.
 */
using UnityEngine;

public class SpawnerDoor : InteractableObject 
{
	private Animation _animator;
	
	public override void start()
	{
		_animator = base.GetComponentInChildren<Animation>();
	}
	
	public override bool onSwitchEnter()
	{
		_animator.Play("open");
		return true;
	}
	
	public override bool onSwitchToggle()
	{
		_animator.Play("open");
		return true;
	}
}
