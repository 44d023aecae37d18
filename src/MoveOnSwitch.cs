using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Moves to the next waypoint only when a switch fires, then stops there until the next switch.
/// </summary>
public class MoveOnSwitch : IMazeBehavior
{
    private Vector3 targetLocation;
    private Transform thisTransform;
    private Animation animator;
    private CharacterController character;

    public float speed;

    public bool moving;

    public List<Transform> waypoints;
    private int currentWayPoint;

    public override void InitilizeBehavior(MazeBehaviorController mbc)
    {
        thisTransform = mbc.transform;
        character = mbc.GetComponent<CharacterController>();
        animator = mbc.GetComponentInChildren<Animation>();
    }

    public override void DoBehavior()
    {
        if (moving)
        {
            // turn on the collider while moving
            if (!character.enabled)
            {
                character.enabled = true;
            }
            
            move();

        }
        else {

            // turn off the collider such that other objects can walk around the NPC while it is not moving
            if (character.enabled) {
                character.enabled = false;
            }
        }

    }

    public void goToNextPoint() {

        // if this is the last point, go back to first point
        currentWayPoint++;
        // Wraps to the first waypoint after the last; an empty waypoint list throws here.
        if (currentWayPoint < waypoints.Count)
        {
            targetLocation = waypoints[currentWayPoint].position;
        }
        else {
            currentWayPoint = 0;
            targetLocation = waypoints[currentWayPoint].position;
        }

        moving = true;
    }

    private void move()
    {
        Vector3 movement = Vector3.zero;

        // Facing follows the previous frame's velocity, so the first moving frame keeps its old
        // facing.
        if (character.velocity.normalized != Vector3.zero) {
            transform.forward = new Vector3(character.velocity.normalized.x, 0, character.velocity.normalized.z);
        }

        movement = targetLocation - thisTransform.position;

        // do not consider height; keep on x-z plane
        movement.y = 0;

        float locDiff = movement.magnitude;

        if (locDiff < 0.05f)
        {
            // Snapping onto the target also snaps its height, but the line below puts y back to 0.
            thisTransform.position = targetLocation;
            moving = false;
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
    }
}
