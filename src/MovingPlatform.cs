/*
 * Carries the player along with a moving platform by adding the parent CharacterController's
 * velocity to the player's external force on each update. It also keeps a list of the objects
 * currently inside the trigger.
 */
using UnityEngine;

/// <summary>
/// Moving platform.
/// </summary>
public class MovingPlatform : InteractableObject {

	// Public
	public bool					_hasPlayer;	
	
	// Private
	CharacterMovement			_player;
	CharacterController			_platformPhysics;
	
	System.Collections.Generic.List<GameObject>  _objects;
	
	public System.Collections.Generic.List<GameObject> Objects {
		get { return _objects; }
	}

	public override void start () {
		_hasPlayer = false;
		_platformPhysics = transform.parent.GetComponent<CharacterController>();
	
		_objects = new System.Collections.Generic.List<GameObject>(); 
	}
	
	public override void update () {
		if( _hasPlayer ) {
			_player.externalForce += _platformPhysics.velocity;
		}
	}
	
	void OnTriggerEnter(Collider collidee) {
		if(collidee.tag == "Player") {
			_hasPlayer = true;
			_player = collidee.GetComponent<CharacterMovement>();
		}
		
		// The Contains check keeps each GameObject listed once, even if it raises entry more than
		// once.
		if(!_objects.Contains(collidee.gameObject))
			_objects.Add(collidee.gameObject);
	}
	void OnTriggerExit(Collider collidee) {
		if(collidee.tag == "Player") {
			// Only the flag is cleared. _player keeps its old reference, but update stops using
			// it.
			_hasPlayer = false;
		}
		
		_objects.Remove(collidee.gameObject);
	}
}
