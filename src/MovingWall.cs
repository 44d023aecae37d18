using UnityEngine;

/// <summary>
/// Moving wall.
/// Moving wall is a wrapper for moving walls that move
/// by astar, interpolation or switches. Moving wall interacts
/// with the player, moving them with the wall.  
/// </summary>
public class MovingWall : InteractableObject {

	// Public
	public bool					_hasPlayer;	
	public float				velocity;
	
	// Private
	CharacterMovement			_player;
	CharacterController			_wallPhysics;

	public override void start () {
		_hasPlayer = false;
		_wallPhysics = this.transform.parent.GetComponent<CharacterController>();
	}
	
	/// <summary>
	/// At every update the player is affected by the 
	/// movement of the wall.
	/// </summary>
	public override void update () {
		// Velocity is read from the parent's CharacterController, so the parent must have one.
		velocity = this._wallPhysics.velocity.magnitude;
		
		// Need to check if it's moving
		bool moving = false;
		// Only MoveOnSwitch or PatrolWithoutAstar parents report movement; with neither the wall
		// never pushes.
		if( this.transform.parent.GetComponent<MoveOnSwitch>()) {
			moving = this.transform.parent.GetComponent<MoveOnSwitch>().moving;
		}
		else if( this.transform.parent.GetComponent<PatrolWithoutAstar>()) {
			moving = this.transform.parent.GetComponent<PatrolWithoutAstar>().moving;
		}
		
		if( _hasPlayer && moving) {
			Vector3 dir = (_player.transform.position - this.transform.position).normalized;
			// Forward is rounded to an axis; at about 45 degrees no branch matches and nothing is
			// pushed.
			Vector3 wallAxis = new Vector3(Mathf.RoundToInt(this.transform.forward.x), 0, Mathf.RoundToInt( this.transform.forward.z));
			
			bool moved = false;	
			if(wallAxis == Vector3.right && dir.x > 0) {
				_player.externalForce += this._wallPhysics.velocity;
				moved = true;
			}
			else if( wallAxis == -Vector3.right && dir.x <0) {
				_player.externalForce += this._wallPhysics.velocity;
				moved = true;
			}
			else if ( wallAxis == Vector3.forward && dir.z > 0) {
				_player.externalForce += this._wallPhysics.velocity;
				moved = true;
			}
			else if ( wallAxis == -Vector3.forward && dir.z < 0) {
				_player.externalForce += this._wallPhysics.velocity;
				moved = true;
			}
			
			// Update target location
			if( moved ) {
				// The speed magnitude is used as a distance offset for the new target.
				float playerMovement = this._wallPhysics.velocity.magnitude;
				Vector3 sourcePlayerTarget = (_player.targetLocation - _player.transform.position).normalized;
				
				
				// A target behind the pushed player is moved to just ahead of them, so they don't
				// walk back into the wall.
				if( wallAxis == Vector3.right && sourcePlayerTarget.x < 0) {
					_player.targetLocation = new Vector3(_player.transform.position.x + playerMovement, 0, _player.targetLocation.z);
				}
				else if( wallAxis == -Vector3.right && sourcePlayerTarget.x > 0) {
					_player.targetLocation = new Vector3(_player.transform.position.x - playerMovement, 0, _player.targetLocation.z);
				}
				else if ( wallAxis == Vector3.forward && sourcePlayerTarget.z < 0) {
					_player.targetLocation = new Vector3(_player.targetLocation.x, 0, _player.transform.position.z + playerMovement);
				}
				else if ( wallAxis == -Vector3.forward && sourcePlayerTarget.z > 0) {
					_player.targetLocation = new Vector3(_player.targetLocation.x, 0, _player.transform.position.z - playerMovement);
				}
				
			}
		}
	}
	// Travel with the player
	void OnTriggerEnter(Collider collidee) {
		if(collidee.tag == "Player") {
			_hasPlayer = true;
			_player = collidee.GetComponent<CharacterMovement>();
		}
	}
	void OnTriggerExit(Collider collidee) {
		if(collidee.tag == "Player") {
			_hasPlayer = false;
		}
	}
}
