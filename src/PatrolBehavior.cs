/*
 * Walks an NPC around a looping list of waypoints, using the grid's A* path for each leg. Whenever
 * the NPC is not moving, DoBehavior advances to the next waypoint, asks for a path, and starts
 * walking only if the path has nodes. move then pops nodes on arrival. It clears the moving flag
 * at the end of the path or after half a second stuck, which hands control back to DoBehavior for
 * the next leg.
 */
using UnityEngine;
using System.Collections.Generic;
public class PatrolBehavior : IMazeBehavior
{
    private Vector3 targetLocation;
    private Transform thisTransform;
    private List<PathNode> currentPath;
    private AStarGrid aStarGrid;
    private Animation animator;
    private CharacterController character;

    public float speed;
    private bool moving;

    public List<Transform> waypoints;
    private int currentWayPoint;

    /// <summary>
    /// Last facing taken from the controller's velocity. A new facing is set only when the
    /// horizontal direction is non-zero and has changed.
    /// </summary>
    Vector3 previousForward = Vector3.zero;

    public override void InitilizeBehavior(MazeBehaviorController mbc)
    {
        thisTransform = mbc.transform;
        currentPath = new List<PathNode>();
        aStarGrid = GameObject.Find("LevelLoader").GetComponent<AStarGrid>();
        character = mbc.GetComponent<CharacterController>();
        animator = mbc.GetComponentInChildren<Animation>();
    }

    public override void DoBehavior()
    {
        if (moving)
        {
            move();

            if (animator && !animator.IsPlaying("walk"))
            {
                animator.CrossFade("walk");
            }
        }

        else if (waypoints != null)
        {
            // The index advances before use, so the first leg from index 0 heads for waypoint 1;
            // with waypoints A, B, C the order is B, C, A, B. An empty path leaves moving false,
            // so the next frame tries the following waypoint.
            currentWayPoint++;
            if (currentWayPoint < waypoints.Count)
            {
                CalculateAStarPath(waypoints[currentWayPoint].position);

                if (currentPath.Count != 0)
                {
                    targetLocation = currentPath[currentPath.Count - 1].Position;
                    moving = true;
                }
            }
            else if (waypoints.Count != 0)
            {
                currentWayPoint = 0;
                CalculateAStarPath(waypoints[currentWayPoint].position);

                if (currentPath.Count != 0)
                {
                    targetLocation = currentPath[currentPath.Count - 1].Position;
                    moving = true;
                }
            }
        }
    }

    private Vector3 previousLocation;
    private float stuckTime = 0.0f;
    private void move()
    {
        Vector3 movement = Vector3.zero;

        // avoid spinning back and forth
        Vector3 newForward = new Vector3(character.velocity.normalized.x, 0, character.velocity.normalized.z);
        if (newForward != Vector3.zero && newForward != previousForward) {
            transform.forward = newForward;
            previousForward = newForward;
        }

        movement = targetLocation - thisTransform.position;

        // do not consider height; keep on x-z plane
        movement.y = 0;

        float locDiff = movement.magnitude;

        if (locDiff < 0.05f)
        { //Reached end of path. Get next node
            thisTransform.position = targetLocation;

            // Nodes come off the end of the list. Once the last is popped, the next call finds the
            // list empty and stops, letting DoBehavior start the next leg.
            if (currentPath != null && currentPath.Count > 0)
            {
                currentPath.RemoveAt(currentPath.Count - 1);

                if (currentPath.Count > 0)
                {
                    targetLocation = currentPath[currentPath.Count - 1].Position;
                    thisTransform.forward = (targetLocation - thisTransform.position).normalized;
                }
            }
            else
            { //End of path
                moving = false;
            }
        }
        else
        {
            movement = movement.normalized * speed;
        }

        movement = movement * Time.deltaTime;

        // do not move in y dir
        movement = new Vector3(movement.x, 0, movement.z);

        if (movement.magnitude > Vector3.Magnitude(targetLocation - thisTransform.position))
        {
            movement = targetLocation - thisTransform.position;
        }


        character.Move(movement);

        // keep on x-z plane
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        if (transform.position == previousLocation)
        {
            // if stuck for half a second, stop
            if (Time.time - stuckTime > 0.5f)
            {
                // Clearing moving makes DoBehavior move on to the next waypoint on the following
                // frame.
                moving = false;
                stuckTime = Time.time;
            }
        }
        else
        {
            stuckTime = Time.time;
        }

        previousLocation = transform.position;
    }

    public void CalculateAStarPath(Vector3 point)
    {
        // Only stores the path; DoBehavior reads its last node as the first target.
        currentPath = aStarGrid.CalculateAStarPath(point, thisTransform.position);
    }
}
