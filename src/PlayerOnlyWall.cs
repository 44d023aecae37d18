/*
 * Shows or hides the wall's whole object tree according to _on at start, then flips it on each
 * switch event, with a flash on enter and toggle.
 */
using UnityEngine;

public class PlayerOnlyWall : InteractableObject {

public bool _on = true;

	public override bool isTappable
	{
		get { return false; }
	}

	void Start()
	{
		InitializeSubject();
		if(_on == false)
		{
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			gameObject.SetActiveRecursively(true);
		}
	}

	public override bool onSwitchEnter()
	{
		flash(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z));
		// Exit also flips, so an enter then an exit restores the starting state.
		_on = !_on;
		gameObject.SetActiveRecursively(_on);
		return true;
	}
	
	public override bool onSwitchExit()
	{
		_on = !_on;
		gameObject.SetActiveRecursively(_on);
		return true;
	}
	
	public override bool onSwitchToggle()
	{
		flash(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z));
		_on = !_on;
		gameObject.SetActiveRecursively(_on);
		return true;
	}
}
