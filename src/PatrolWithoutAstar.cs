/*
 * Walks a character in straight lines from waypoint to waypoint, looping, with no pathfinding.
 * When stopped, DoBehavior advances the index, wrapping to 0 past the end, and sets the new
 * target. move steps toward it at speed units per second and stops within 0.05 units. waypoints
 * must be non-null and non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrolWithoutAstar : IMazeBehavior
{
	private Vector3 targetLocation;
	private Transform thisTransform;
	private Animation animator;
	private CharacterController character;
	public float speed = 1.5f;
	public bool moving = false;

	public List<Transform> waypoints = null;

	private int currentWayPoint = 0;

	public PatrolWithoutAstar()
	{

	}

	public override void InitilizeBehavior(MazeBehaviorController mbc)
	{
		thisTransform = mbc.transform;

		character = (CharacterController)mbc.GetComponent(typeof(CharacterController));
		
		animator = (Animation)mbc.GetComponentInChildren(typeof(Animation));

	}

	public override void DoBehavior ()
	{
		//we shouldn't be standing
		if(moving){
			//move towards where we need to be
			move();
		}else{
			currentWayPoint += 1;
			if(currentWayPoint < waypoints.Count){
				targetLocation = waypoints[currentWayPoint].position;
			}else{
				currentWayPoint = 0;
				targetLocation = waypoints[currentWayPoint].position;
			} 
			moving = true;
		}
	}
	
	void move(){
		Vector3 moveDir = Vector3.zero;

		// Faces the horizontal direction of the last velocity, skipped while standing still so
		// forward is never set to zero.
		if (character.velocity.normalized != Vector3.zero) {
			transform.forward = new Vector3(character.velocity.normalized.x, 0, character.velocity.normalized.z);
		}

		moveDir = targetLocation - thisTransform.position;
		moveDir.y = 0;
		
		float magnitude = moveDir.magnitude;
		
		if(magnitude < 0.05f){
			thisTransform.position = targetLocation;	
			moving = false;
		}else{
			moveDir = moveDir.normalized * speed;
		}

		moveDir *= Time.deltaTime;
		moveDir = new Vector3(moveDir.x, 0, moveDir.z);
		
		character.Move(moveDir); 
	}
}
