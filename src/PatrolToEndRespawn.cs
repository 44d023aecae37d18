/*
 * Walks a character along A* paths through its waypoints, facing its direction of travel, and
 * respawns it at the start after the last one. When no path is found, the waypoint index is
 * stepped back so the same waypoint is retried on the next call. Past the last waypoint the
 * character is moved to waypoint 0 and heads for waypoint 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrolToEndRespawn : IMazeBehavior
{
	private Vector3 targetLocation;
	private Transform thisTransform;
	private List<PathNode> currentPath;
	private AStarGrid aStarGrid;
	private Animation animator;
	private CharacterController character;
	public float speed = 1.5f;
	public int currentTarget =0;
	private bool moving = false;
	
	public List<Transform> waypoints = null;
	
	private int currentWayPoint = 0;
	
	//Used in case we run into a wall
	private Vector3 previousLocation;
	private float stuckTime = 0;
	
	public PatrolToEndRespawn()
	{
		
	}
	
	public override void InitilizeBehavior(MazeBehaviorController mbc)
	{
		thisTransform = mbc.transform;
		currentPath = new List<PathNode>();
		//might need to do this directly becasue im loading this on demand after init
		aStarGrid = GameObject.Find("LevelLoader").GetComponent<AStarGrid>();
		
		character = (CharacterController)mbc.GetComponent("CharacterController");
		if(transform.FindChild("model"))
			animator = (Animation)transform.FindChild("model").GetComponent("Animation");
		else animator = null;
		
		// waypoints must be assigned before this runs. Since DoBehavior increments before use,
		// currentTarget 2 makes the first goal waypoint 3; a currentTarget past the end leaves the
		// index at 0.
		if(currentTarget < waypoints.Count)
			currentWayPoint = currentTarget;
	}
	
	public override void DoBehavior ()
	{
		if (moving) {
			//move towards where we need to be
			move ();
			if (animator && !animator.IsPlaying ("walk")) {
				animator.CrossFade ("walk");
			}
		} else if (waypoints!=null) {
			currentWayPoint += 1;
			if (currentWayPoint < waypoints.Count) {
				CalculateAStarPath(waypoints [currentWayPoint].position);
				if (currentPath.Count != 0) {
					targetLocation = currentPath [currentPath.Count - 1].Position;
					moving = true;
				} else {
					currentWayPoint --;
				}
			} else if (waypoints.Count != 0) {
				// With one waypoint this picks 0, otherwise 1, so the walk restarts just after the
				// spawn point.
				currentWayPoint = Mathf.Min (1, waypoints.Count - 1);
				
				transform.position = waypoints [0].position;
				
				CalculateAStarPath (waypoints [currentWayPoint].position);
				if (currentPath.Count != 0) {
					targetLocation = currentPath [currentPath.Count - 1].Position;
					moving = true;
				} else {
					currentWayPoint --;
				}
			}
			
		}	
	}
	
	void move()
	{
		Vector3 moveDir = Vector3.zero;
		// When the target coincides with the position the direction normalizes to zero, so +z is
		// used as forward instead.
		if (new Vector3 ().Equals ((targetLocation - thisTransform.position).normalized)) {
			transform.forward = new Vector3 (0, 0, 1);
		} else {
			thisTransform.forward = (targetLocation - thisTransform.position).normalized;
		}
		moveDir = targetLocation - thisTransform.position;
		moveDir.y = 0;
		
		float magnitude = moveDir.magnitude;
		
		if (magnitude < 0.05f) {
			thisTransform.position = targetLocation;
			
			if (currentPath != null && currentPath.Count > 0) {
				
				currentPath.RemoveAt (currentPath.Count - 1);
				
				if (currentPath.Count > 0) {
					targetLocation = currentPath [currentPath.Count - 1].Position;
					
					// Faces the next node as soon as it is taken.
					thisTransform.forward = (targetLocation - thisTransform.position).normalized;
				}
			} else {
				moving = false;
			}
		} else {
			moveDir = moveDir.normalized * speed;
		}
		
		moveDir *= Time.deltaTime;
		moveDir = new Vector3 (moveDir.x, 0, moveDir.z);
		
		if(moveDir.magnitude > Vector3.Magnitude(targetLocation-thisTransform.position)){
			moveDir = targetLocation-thisTransform.position;
		}
		
		character.Move(moveDir); 
		
		transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
		
		
		// Half a second without any change in position ends the walk, letting DoBehavior plan
		// again.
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
