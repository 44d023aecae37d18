/*
 * Drives an NPC that waits at its spawn point until it sees the player, chases along A* paths, and
 * walks home when it strays too far or the player escapes. The controller calls DoBehavior each
 * frame after InitilizeBehavior has cached the grid, animation, character controller and player.
 * aggro and deAggro switch the _aggro flag, request a new path and tint the model. move walks the
 * current path node by node and watches for the NPC getting stuck. Spawn position and rotation are
 * captured at setup; the chase leash is measured from that position, and the idle state restores
 * that rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class AggroIdleBehavior : IMazeBehavior
{
    private Vector3 targetLocation;
    private Transform thisTransform;
    private List<PathNode> currentPath;
    private AStarGrid aStarGrid;
    private Animation animator;
    private CharacterController character;
    public float _chaseSpeed;
    public int _chaseDistance;
    public int _aggroRange;
    private int _aggroRangeChanger;
    public int _deAggroRange = 4;
    private bool _aggro;
    private bool _moving;
    private Transform _player;

    private Vector3 _originalPosition;
    private Quaternion _originalRotation;

    public override void InitilizeBehavior(MazeBehaviorController mbc)
    {
        thisTransform = mbc.transform;
        currentPath = new List<PathNode>();
        aStarGrid = GameObject.Find("LevelLoader").GetComponent<AStarGrid>();
        character = mbc.GetComponent<CharacterController>();
        animator = mbc.GetComponentInChildren<Animation>();

        _player = GameManager.GetCurrentPlayer().transform;

        _originalPosition = transform.position;
        _originalRotation = transform.rotation;
    }

    public override void DoBehavior()
    {
        if (_aggro)
        {
            // Leash check in world units. With _chaseDistance 5 and tileWidth 2 the NPC gives up
            // beyond 10 units from home. With the default _deAggroRange of 4 it gives up when the
            // player is over 8 units away. deAggro sets a path home and _moving, so the block
            // below walks toward home in this same frame.
            if ((_originalPosition - transform.position).magnitude > _chaseDistance * aStarGrid.tileWidth || (_player.position - transform.position).magnitude > _deAggroRange * aStarGrid.tileWidth)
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
                // A chase path aims at where the player stood when it was computed, so a new path
                // is requested only after the old one is used up.
                CalculateAStarPath(_player.position);
            }
        }
        else
        {
            Vector3 targetDir = (_player.position - transform.position).normalized;
            // Rounding snaps the direction to the axis grid so it can be compared with the facing.
            // With forward (0,0,1), a player direction of (0.3,0,0.95) rounds to (0,0,1) and
            // matches. A direction of (0.6,0,0.8) rounds to (1,0,1) and does not.
            targetDir = new Vector3(Mathf.Round(targetDir.x), 0, Mathf.Round(targetDir.z));

            if (_moving)
            {
                if ((_player.position - transform.position).magnitude < _aggroRange * aStarGrid.tileWidth + _aggroRangeChanger)
                {
                    // While walking, aggro also needs the player within _chaseDistance tiles of
                    // home, the same radius the leash uses.
                    if ((_player.position - _originalPosition).magnitude < _chaseDistance * aStarGrid.tileWidth && targetDir == transform.forward)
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
            else if ((_player.position - transform.position).magnitude < _aggroRange * aStarGrid.tileWidth + _aggroRangeChanger && targetDir == transform.forward)
            {
                aggro();
            }
            else if (!animator.IsPlaying("idle"))
            {
                animator.CrossFade("idle");
                transform.rotation = _originalRotation;
            }
        }

        // check passive ability
        if (GameManager.GetCurrentPlayer().HasAbilityOfType(PassiveAbilityType.EnemyAggroRangePercChange))
        {
            // This runs after the state logic, so a change takes effect on the next frame. Each
            // passive adds (int)(_aggroRange * tileWidth * _value). With _aggroRange 3, tileWidth
            // 2 and _value -0.25 that is (int)-1.5 = -1, shrinking the aggro radius from 6 to 5
            // units.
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
    /// <summary>
    /// The path is read from its end: the last element is the next node, and it is removed once the
    /// NPC is within 0.05 units of it. After the final node is popped, targetLocation still holds
    /// it. On the next call the NPC is already there with an empty list, so _moving turns false.
    /// </summary>
    private void move()
    {
        Vector3 movement = Vector3.zero;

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
        else
        {
            movement = movement.normalized * _chaseSpeed;
        }

        movement = movement * Time.deltaTime;

        // do not move in y dir
        movement = new Vector3(movement.x, 0, movement.z);

        // Clamping to the remaining distance prevents overshoot. At _chaseSpeed 4 and a 0.02 s
        // frame the step is 0.08, but with only 0.06 left the NPC moves 0.06.
        if (movement.magnitude > Vector3.Magnitude(targetLocation - thisTransform.position))
        {
            movement = targetLocation - thisTransform.position;
        }

        character.Move(movement);

        // keep on x-z plane
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        // stuckTime holds the last time the position changed, and it restarts after each trigger.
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
        // The grid takes the destination first and the start second. If it returns null or an
        // empty list, targetLocation keeps its old value while _moving still becomes true.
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
        CalculateAStarPath(_originalPosition);

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.material.SetColor("_Color", Color.white);
        }
    }
}
