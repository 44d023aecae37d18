/*
 * Walks a character through its waypoints along A* paths without turning it. When stopped,
 * DoBehavior plans a path to the next waypoint; while moving, it steps along the path. The path
 * list is consumed from its end, whose last node is the next target. move ends the walk at the
 * path's end or after half a second without moving, which lets DoBehavior plan again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrolBehaviorNoRotation : IMazeBehavior
{
	private Vector3 targetLocation;
	private Transform thisTransform;
	private List<PathNode> currentPath;
	private AStarGrid aStarGrid;
	private Animation animator;
	private CharacterController character;
	public float speed = 1.5f;
	private bool moving = false;

	public List<Transform> waypoints = null;

	private int currentWayPoint = 0;

	//Used in case we run into a wall
	private Vector3 previousLocation;
	private float stuckTime = 0;
	
	public PatrolBehaviorNoRotation()
	{

	}

	/// <summary>
	/// Needs a scene object named LevelLoader carrying an AStarGrid; the animator is set only if a
	/// child named model exists.
	/// </summary>
	public override void InitilizeBehavior(MazeBehaviorController mbc)
	{
		thisTransform = mbc.transform;
		currentPath = new List<PathNode>();
		aStarGrid = GameObject.Find("LevelLoader").GetComponent<AStarGrid>();
		
		character = (CharacterController)mbc.GetComponent("CharacterController");
		
		Transform model = thisTransform.FindChild("model");
		if(model)
		{
			animator = (Animation)model.GetComponent("Animation");
		}
	}

	public override void DoBehavior ()
	{
		//we shouldn't be standing
		if(moving){
			//move towards where we need to be
			move();
			if(animator && !animator.IsPlaying("walk")){
				animator.CrossFade("walk");
			}
		}else if(waypoints!=null){
			// The index grows before use, so from 0 the first goal is waypoint 1, and after the
			// last it wraps to 0; an empty path leaves moving false, so the next call tries the
			// following waypoint.
			currentWayPoint += 1;
			if(currentWayPoint < waypoints.Count){
				CalculateAStarPath(waypoints[currentWayPoint].position);
				if(currentPath.Count != 0){
					targetLocation = currentPath[currentPath.Count-1].Position;
					moving = true;
				} 
			}else if(waypoints.Count != 0){
				currentWayPoint = 0;
				CalculateAStarPath(waypoints[currentWayPoint].position);
				if(currentPath.Count != 0){
					targetLocation = currentPath[currentPath.Count-1].Position;
					moving = true;
				} 
			}
			
		}	
	}
	
	void move(){
		Vector3 moveDir = Vector3.zero;
		
		moveDir = targetLocation - thisTransform.position;
		moveDir.y = 0;
		
		float magnitude = moveDir.magnitude;
		
		// Within 0.05 units the node counts as reached: the position snaps to it and it is popped;
		// with no nodes left, moving turns off.
		if(magnitude < 0.05f){
			thisTransform.position = targetLocation;
			
			if(currentPath != null && currentPath.Count >0){
				
				currentPath.RemoveAt(currentPath.Count-1);
				
				if(currentPath.Count > 0){
					targetLocation = currentPath[currentPath.Count-1].Position;
				}
			}else{
				moving = false;
			}
		}else{
			moveDir = moveDir.normalized * speed;
		}

		moveDir *= Time.deltaTime;
		moveDir = new Vector3(moveDir.x, 0, moveDir.z);

		// Clamping the step to the remaining distance keeps one frame from overshooting the node.
		if(moveDir.magnitude > Vector3.Magnitude(targetLocation-thisTransform.position)){
			moveDir = targetLocation-thisTransform.position;
		}
		
		character.Move(moveDir); 

		transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
		
		
		// If the position stays exactly the same for over 0.5 s, as when blocked by a wall, the
		// walk ends so a new path is planned.
		if(transform.position == previousLocation){
			if(Time.time - stuckTime > 0.5f){
				moving = false;
				stuckTime = Time.time;
			}
		}else{
			stuckTime = Time.time;
		}
		previousLocation = transform.position;
	}

	public void CalculateAStarPath(Vector3 point){
		
		currentPath = aStarGrid.CalculateAStarPath(point, thisTransform.position);
		
	}
}
