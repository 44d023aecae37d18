/*
 * Lets the player grab a block from a straight axis and push or pull it along that axis. A release
 * in range calls attachToPlayer, which limits the player's TapControl to the allowed directions
 * and links the block's CharacterController to the player's CharacterMovement. The player lets go
 * on a later release at odd grid coordinates, or update lets go when the player drifts more than a
 * tile away. Every let-go snaps the block to whole coordinates and clears the constraint.
 * placeInSlot does this for good by setting inSlot, after which touches and releases are ignored.
 */
using UnityEngine;

//Attach to objects that are interactable
public class SlidingBlock : InteractableObject {
	public enum MoveSpeed { Fast, Normal, Slow}
	
	public MoveSpeed moveSpeed;

	public bool canPush = true;
	public bool canPull = true;
	
	public GameObject switchOnIcon;
	public GameObject switchOffIcon;
	
	int iconFadeTime = 1;
	float iconActivateTime;
	
	/// <summary>
	/// Set from attachToPlayer's result; true while the player is linked.
	/// </summary>
	bool _connected = false;
	/// <summary>
	/// Found by the Player tag in update when unset, and overwritten on each attaching release.
	/// </summary>
	GameObject _player;
	
	
	/// <summary>
	/// Set only by placeInSlot and never cleared here. It disables touch, release, range and drift
	/// handling, though an icon already shown still fades.
	/// </summary>
	bool inSlot = false;
	
	public override bool isTappable
	{
		get { return false; }
	}
	
	public override void start()
	{
		
		// Each icon prefab reference is replaced by a hidden copy 3.5 units above the block, drawn
		// 5 queue slots later and parented to the block.
		switchOnIcon = (GameObject)Instantiate(switchOnIcon, new Vector3(transform.position.x,transform.position.y+3.5f,transform.position.z), Quaternion.identity);
	 	switchOnIcon.active = false;
		switchOnIcon.renderer.material.renderQueue = switchOnIcon.renderer.material.renderQueue + 5;
		switchOnIcon.transform.parent = gameObject.transform;
		
		switchOffIcon = (GameObject)Instantiate(switchOffIcon, new Vector3(transform.position.x,transform.position.y+3.5f,transform.position.z), Quaternion.identity);
	 	switchOffIcon.active = false;
		switchOffIcon.renderer.material.renderQueue = switchOffIcon.renderer.material.renderQueue +5;
		switchOffIcon.transform.parent = gameObject.transform;
		
		InitializeSubject();
	}

	public override void update()
	{
		if(!_player)
		{
			_player = GameObject.FindGameObjectWithTag("Player");
		}
		if(_connected &&  !inSlot)
		{
			// If the attached player is more than one tile width away, the link drops and the
			// block snaps to whole coordinates.
			if((_player.transform.position - transform.position).magnitude > astar.tileWidth)
			{
				transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
				_connected = false;
				_player.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
				_player.GetComponent<CharacterMovement>().attatchedObject = null;
			}
		}
		if(inRange(_player) && !inSlot)
		{
			if(_connected)
			{
				// While attached, the on icon is refreshed only when the block's rounded
				// horizontal velocity is zero, so it fades during movement.
				Vector3 direction = GetComponent<CharacterController>().velocity;
				if(new Vector3(Mathf.Round(direction.x), 0, Mathf.Round(direction.z)) == Vector3.zero)
				{
	 				switchOnIcon.active = true;
					switchOffIcon.active = false;
					iconActivateTime = Time.time;
				}
			}
			else
			{
				switchOffIcon.active = true;
				switchOnIcon.active = false;
				iconActivateTime = Time.time;
			}
		}
		// Both icons share one timer and alpha: 0.5 s after activation both are drawn at alpha
		// 0.5.
		if(switchOffIcon.active || switchOnIcon.active)
		{
			if(iconFadeTime - (Time.time - iconActivateTime) >= 0)
			{
				float alpha = (iconFadeTime - (Time.time - iconActivateTime))/iconFadeTime;
				Color transparency = new Color(1, 1, 1, alpha);
				switchOffIcon.renderer.material.SetColor("_Color", transparency);
				switchOnIcon.renderer.material.SetColor("_Color", transparency);
			}
			else
			{
				switchOnIcon.active = false;
				switchOffIcon.active = false;
			}
		}
	}

	public override bool onTouch(GameObject player)
	{
		if(!inSlot)
		{
			if(inRange(player))
			{
				highlight(Color.green);
				return true;
			}
			else
			{
				highlight(Color.yellow);
			}
		}
		return false;
	}

	public override bool onRelease(GameObject player)
	{
		if(!inSlot)
		{
			if(inRange(player) && !_connected)
			{
				_connected = attachToPlayer(player.transform);
				_player = player;
				return false;
			}
			else if(_connected)
			{
				// Letting go needs both rounded x and z odd, e.g. (3, 0, 5) but not (4, 0, 5);
				// elsewhere the release is ignored and the block stays attached. RoundToInt(-3) %
				// 2 is -1, which is non-zero, so negative odd coordinates qualify.
				if(Mathf.RoundToInt(transform.position.x)%2 != 0 && Mathf.RoundToInt(transform.position.z)%2 != 0)
				{
					_connected = false;
					player.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
					player.GetComponent<CharacterMovement>().attatchedObject = null;
					transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
					Vector3 direction = (transform.position - player.transform.position).normalized;
					// The player is placed one full tile behind the block along the
					// player-to-block line and turned to face it.
					player.transform.position = transform.position - direction*astar.tileWidth;
					player.transform.LookAt(transform);
					player.transform.FindChild("model").GetComponent<Animation>().CrossFade("idle");
				}
				return false;
			}
		}
		return false;
	}
	
	private bool attachToPlayer(Transform player)
	{
		// An existing constraint refuses to attach. Otherwise the direction is snapped to an axis
		// as in IceBlock.pushBlock, and diagonal approaches refuse.
		Vector3 direction = (transform.position - player.position).normalized;
		TapControl tap = player.GetComponent<TapControl>();
		if(tap.movementConstraint != TapControl.MovementConstraint.NONE)
		{
			return false;
		}
		else if(Mathf.Abs(direction.x) < 0.3f && Mathf.Abs(direction.z) > 0.7f)
		{
			direction.x = 0;
			direction.y = 0;
			direction.z = Mathf.Round(direction.z);
			direction = direction.normalized;
		}
		else if(Mathf.Abs(direction.x) > 0.7f && Mathf.Abs(direction.z) < 0.3f)
		{
			direction.x = Mathf.Round(direction.x);
			direction.z = 0;
			direction.y = 0;
			direction = direction.normalized;
		}
		else return false;
		
		// Flags are OR'd. Approaching with direction forward allows NORTH when canPush and SOUTH
		// when canPull. With both flags off the constraint stays NONE and nothing attaches.
		TapControl.MovementConstraint constraint = TapControl.MovementConstraint.NONE;
		if(direction == Vector3.forward)
		{
			if(canPull)
			{
				constraint = constraint | TapControl.MovementConstraint.SOUTH;
			}
			if(canPush)
			{
				constraint = constraint | TapControl.MovementConstraint.NORTH;
			}
		}
		else if(direction == Vector3.back)
		{
			if(canPull)
			{
				constraint = constraint | TapControl.MovementConstraint.NORTH;
			}
			if(canPush)
			{
				constraint = constraint | TapControl.MovementConstraint.SOUTH;
			}
		}
		else if(direction == Vector3.right)
		{
			if(canPull)
			{
				constraint = constraint | TapControl.MovementConstraint.WEST;
			}
			if(canPush)
			{
				constraint = constraint | TapControl.MovementConstraint.EAST;
			}
		}
		else if(direction == Vector3.left)
		{
			if(canPull)
			{
				constraint = constraint | TapControl.MovementConstraint.EAST;
			}
			if(canPush)
			{
				constraint = constraint | TapControl.MovementConstraint.WEST;
			}
		}
		if(constraint != TapControl.MovementConstraint.NONE)
		{
			// Only on success is the player linked, moved to tile width minus 0.2 behind the
			// block, and given the push animation at speed 0.
			player.GetComponent<CharacterMovement>().attatchedObject = this.GetComponent<CharacterController>();
			player.transform.position = transform.position - direction*(astar.tileWidth-0.2f);
			player.transform.LookAt(transform);
			player.transform.FindChild("model").GetComponent<Animation>()["push"].speed = 0;
			player.transform.FindChild("model").GetComponent<Animation>().CrossFade("push");
		}
		// Runs even when no direction is allowed, so the player is stopped and navigation reset,
		// with the constraint left NONE.
		tap.movementConstraint = constraint;
		player.gameObject.GetComponent<CharacterMovement>().stopMovement();
		tap.ResetNavigationState();
		return constraint != TapControl.MovementConstraint.NONE;
	}
	
	/// <summary>
	/// Releases the player as a normal let-go does and sets inSlot. With no _player known, nothing
	/// changes, inSlot included.
	/// </summary>
	public void placeInSlot()
	{
		if(_player)
		{
			_connected = false;
			_player.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
			_player.GetComponent<CharacterMovement>().attatchedObject = null;
			transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
			Vector3 direction = (transform.position - _player.transform.position).normalized;
			_player.transform.position = transform.position - direction*astar.tileWidth;
			_player.transform.LookAt(transform);
			_player.transform.FindChild("model").GetComponent<Animation>().CrossFade("idle");
			inSlot = true;
		}
	}
	
	/// <summary>
	/// An attached block that is destroyed frees and repositions the player the same way, so the
	/// player is not left constrained.
	/// </summary>
	public void OnDestroy() {
		if(_connected)
		{
			_connected = false;
			_player.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
			_player.GetComponent<CharacterMovement>().attatchedObject = null;
			transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
			Vector3 direction = (transform.position - _player.transform.position).normalized;
			_player.transform.position = transform.position - direction*astar.tileWidth;
			_player.transform.LookAt(transform);
			_player.transform.FindChild("model").GetComponent<Animation>().CrossFade("idle");
		}
	}
}
