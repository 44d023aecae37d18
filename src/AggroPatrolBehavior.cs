/*
 * Drives an NPC that patrols a looping list of waypoints along A* paths and chases the player once
 * it sees them. It returns to its current waypoint when the chase goes too far or the player
 * escapes. The controller calls DoBehavior each frame after InitilizeBehavior has cached the grid,
 * animation, character controller and player. When the NPC is neither moving nor aggroing,
 * DoBehavior picks the next waypoint. aggro and deAggro switch the _aggro flag, request a path and
 * tint the model, and move picks _chaseSpeed or _speed from that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AggroPatrolBehavior : IMazeBehavior
{
    private Vector3 targetLocation;
    private Transform thisTransform;
    private List<PathNode> currentPath;
    private AStarGrid aStarGrid;
    private Animation animator;
    private CharacterController character;
    public float _speed;
    public float _chaseSpeed;
    public int _chaseDistance;
    public int _aggroRange;
    public int _deAggroRange = 4;
    private int _aggroRangeChanger;

    private bool _aggro;
    private bool _moving;
    private Transform _player;

    public List<Transform> waypoints;
    private int currentWayPoint;

    public override void InitilizeBehavior(MazeBehaviorController mbc)
    {
        thisTransform = mbc.transform;
        currentPath = new List<PathNode>();
        aStarGrid = GameObject.Find("LevelLoader").GetComponent<AStarGrid>();
        character = mbc.GetComponent<CharacterController>();
        animator = mbc.GetComponentInChildren<Animation>();

        _player = GameManager.GetCurrentPlayer().transform;
    }

    public override void DoBehavior()
    {
        if (_aggro)
        {
            // The leash is anchored on the waypoint the NPC was heading for, not a fixed home.
            // With _chaseDistance 5 and tileWidth 2 the NPC gives up beyond 10 units from that
            // waypoint, or when the player is more than _deAggroRange tiles away. With no
            // waypoints, only the player-distance test applies.
            if ((waypoints.Count > 0 && (waypoints[currentWayPoint].position - transform.position).magnitude > _chaseDistance * aStarGrid.tileWidth) || (_player.position - transform.position).magnitude > _deAggroRange * aStarGrid.tileWidth)
            {
                deAggro();
            }

            if (_moving)
            {
                move();
                if (!animator.IsPlaying("walk"))
                {
                    animator.CrossFade("walk");
                }
            }
            else
            {
                // A finished chase path is replaced by one to the player's current position.
                CalculateAStarPath(_player.position);
            }
        }
        else
        {
            Vector3 targetDir = (_player.position - transform.position).normalized;
            targetDir = new Vector3(Mathf.Round(targetDir.x), 0, Mathf.Round(targetDir.z));

            if (_moving)
            {
                if ((_player.position - transform.position).magnitude < _aggroRange * aStarGrid.tileWidth + _aggroRangeChanger)
                {
                    // While walking, aggro also needs the player within _chaseDistance tiles of
                    // the current waypoint, the same radius the leash above uses.
                    if ((_player.position - waypoints[currentWayPoint].position).magnitude < _chaseDistance * aStarGrid.tileWidth && targetDir == transform.forward)
                    {
                        aggro();
                    }
                }

                move();
                if (!animator.IsPlaying("walk"))
                {
                    animator.CrossFade("walk");
                }
            }
            // Added clause to check the difference between npc direction and player direction to simulate peeking in corners
            else if ((_player.position - transform.position).magnitude < _aggroRange * aStarGrid.tileWidth + _aggroRangeChanger && targetDir == transform.forward)
            {
                aggro();
            }
            else if (waypoints != null)
            {
                // The index advances before it is used. Starting from 0, the first leg heads for
                // waypoint 1, and past the end it wraps to 0, so three waypoints give the order 1,
                // 2, 0, 1. An empty list starts no leg.
                currentWayPoint++;
                if (currentWayPoint < waypoints.Count)
                {
                    CalculateAStarPath(waypoints[currentWayPoint].position);

                    if (currentPath.Count != 0)
                    {
                        targetLocation = currentPath[currentPath.Count - 1].Position;
                        _moving = true;
                    }
                }
                else if (waypoints.Count != 0)
                {
                    currentWayPoint = 0;
                    CalculateAStarPath(waypoints[currentWayPoint].position);

                    if (currentPath.Count != 0)
                    {
                        targetLocation = currentPath[currentPath.Count - 1].Position;
                        _moving = true;
                    }
                }
            }
        }

        // check passive ability
        if (GameManager.GetCurrentPlayer().HasAbilityOfType(PassiveAbilityType.EnemyAggroRangePercChange))
        {
            // This is refreshed after the state logic, so changed passives apply on the next
            // frame. Each passive adds its _value fraction of the scaled aggro range, truncated
            // toward zero.
            _aggroRangeChanger = 0;
            List<PassiveAbility> passives = GameManager.GetCurrentPlayer().GetPassiveAbilitiesOfType(PassiveAbilityType.EnemyAggroRangePercChange);
            foreach (PassiveAbility passive in passives)
            {
                _aggroRangeChanger += (int)(_aggroRange * aStarGrid.tileWidth * passive._value);
            }
        }
    }

    private Vector3 previousLocation;
    private float stuckTime = 0.0f;
    private void move()
    {
        Vector3 movement = Vector3.zero;

        // A target at exactly the world origin is treated as no target, and the NPC stops where it
        // is.
        if (targetLocation == Vector3.zero)
        {
            _moving = false;
            return;
        }

        if (Vector3.zero.Equals((targetLocation - thisTransform.position).normalized))
        { //Cant equate a (0,0,0) vector so had to do it this way
            transform.forward = new Vector3(0, 0, 1);
        }
        else
        {
            thisTransform.forward = (targetLocation - thisTransform.position).normalized;
        }

        movement = targetLocation - thisTransform.position;

        // do not consider height; keep on x-z plane
        movement.y = 0;

        float locDiff = movement.magnitude;

        // Nodes are taken from the end of the list and removed on arrival within 0.05 units. When
        // the last one is popped, targetLocation still holds it, so the following call finds the
        // list empty and clears _moving.
        if (locDiff < 0.05f)
        { //Reached end of path. Get next node
            thisTransform.position = targetLocation;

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
                _moving = false;
            }
        }
        else if (_aggro)
        {
            // Chasing uses _chaseSpeed, while patrolling or walking back uses _speed.
            movement = movement.normalized * _chaseSpeed;
        }
        else
        {
            movement = movement.normalized * _speed;
        }

        movement = movement * Time.deltaTime;

        // do not move in y dir
        movement = new Vector3(movement.x, 0, movement.z);

        // Limits the step to the remaining distance so a fast NPC does not pass its node.
        if (movement.magnitude > Vector3.Magnitude(targetLocation - thisTransform.position))
        {
            movement = targetLocation - thisTransform.position;
        }

        character.Move(movement);

        // keep on x-z plane
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        // stuckTime records the last time the position changed. deAggro fires after more than half
        // a second without movement, and the timer restarts after each trigger.
        if (transform.position == previousLocation)
        {
            // if stuck for half a second, de-aggro
            if (Time.time - stuckTime > 0.5f)
            {
                deAggro();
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
        // The destination is passed first and the start second. If no path comes back,
        // targetLocation keeps its previous value while _moving still becomes true.
        currentPath = aStarGrid.CalculateAStarPath(point, thisTransform.position);

        if (currentPath != null && currentPath.Count > 0)
        {
            targetLocation = currentPath[currentPath.Count - 1].Position;
        }

        thisTransform.forward = (targetLocation - thisTransform.position).normalized;
        _moving = true;
    }

    private void aggro()
    {
        _aggro = true;

        CalculateAStarPath(_player.position);

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.material.SetColor("_Color", Color.red);
        }
    }

    private void deAggro()
    {
        _aggro = false;
        // With waypoints, the NPC paths back to the one it was heading for; without any, it stops
        // where it is.
        if (waypoints.Count > 0)
        {
            CalculateAStarPath(waypoints[currentWayPoint].position);
        }
        else
        {
            _moving = false;
        }

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.material.SetColor("_Color", Color.white);
        }
    }
}
