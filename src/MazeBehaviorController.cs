/*
 * Per-NPC controller that picks the behavior component on its object, falling back to
 * IdleBehavior. It initializes that behavior once in Start and calls DoBehavior each frame while
 * _active is set and the game is in maze mode. It also handles stuns, which pause the behavior and
 * play a stun animation until a timer runs out. When health reaches zero, it removes itself, the
 * CharacterController and the Rigidbody. Switch events turn the behavior on and off, but a
 * MoveOnSwitch behavior is kept active, and enter and toggle send it to its next waypoint.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("Maze/Behaviors/Maze Controller")]
public class MazeBehaviorController : InteractableObject
{
    private IMazeBehavior mazeBehavior;
    public bool _active = true;
	private CharacterData enemyData;
    private CharacterController charControl;
    private Transform player;

    // stun variables
    private bool stunned;
    private float unStunTime;
    private float currentStunDuration;
    public override bool isTappable
    {
        get
        {
            return false;
        }
    }

    private void Start()
    {
        mazeBehavior = gameObject.GetComponent<IMazeBehavior>();
        // If the object has no IMazeBehavior subclass, an IdleBehavior is added so the per-frame
        // call has a target.
        if (!mazeBehavior)
        {
            mazeBehavior = gameObject.AddComponent<IdleBehavior>();
        }

        charControl = gameObject.GetComponent<CharacterController>();
        enemyData = gameObject.GetComponent<CharacterData>();

        player = GameManager.GetCurrentPlayer().transform;


        if (mazeBehavior != null)
        {
            mazeBehavior.InitilizeBehavior(this);
        }
        else
        {
            _active = false;
        }

    }

    void Update()
    {
        if (_active)
        {
            // Objects without CharacterData skip the health and stun logic and just run their
            // behavior in maze mode.
            if (enemyData){
                if (enemyData.GetHealth() > 0 && !stunned)
                {
                    if (mazeBehavior != null && GameStateManager.GetInstance().GetGameState().Equals(GameStateManager.GameState.mazeMode))
                    {
                        mazeBehavior.DoBehavior();
                    }
                }
                else if (stunned && GameStateManager.GetInstance().GetGameState().Equals(GameStateManager.GameState.mazeMode))
                {
                    if (!GetComponentInChildren<Animation>().IsPlaying("stun"))
                    {
                        GetComponentInChildren<Animation>().Play("stun");
                    }
                    // The stun timer advances only in maze mode and counts seconds against the
                    // duration given to Stun. For example, Stun(2) ends after about 2 s of
                    // maze-mode frames and then clears the blue tint.
                    currentStunDuration += Time.deltaTime;
                    if (currentStunDuration >= unStunTime)
                    {
                        currentStunDuration = 0;
                        stunned = false;
                        Renderer[] renderers = GetComponentsInChildren<Renderer>();
                        foreach (Renderer r in renderers)
                        {
                            r.material.SetColor("_Color", Color.white);
                        }
                    }
                }

                // kill stupid aggro npcs
                if (charControl != null && enemyData.GetHealth() <= 0){
                    // Destroying this component stops further Update calls, so the removal runs
                    // once.
                    Destroy(this);
                    Destroy(charControl);
                    Destroy(gameObject.GetComponent<Rigidbody>());
                }
            }
            else
            {
                if (mazeBehavior != null && GameStateManager.GetInstance().GetGameState().Equals(GameStateManager.GameState.mazeMode))
                {
                    mazeBehavior.DoBehavior();
                }
            }
        }
    }

    public void Stun(int time)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.material.SetColor("_Color", Color.blue);
        }
        // A new call replaces the duration without resetting currentStunDuration, so time already
        // spent in a running stun still counts.
        unStunTime = time;
        stunned = true;
    }

    public bool isStunned() {
        return stunned;
    }

    public override bool onTouch(GameObject obj)
    {
        return true;
    }

    public override bool onRelease(GameObject obj)
    {
        return true;
    }

    public override bool onSwitchEnter()
    {
        _active = true;

        // enter a puzzle to make the thing move again
        if (mazeBehavior.GetType() == typeof(MoveOnSwitch))
        {
            ((MoveOnSwitch)mazeBehavior).goToNextPoint();
        }
        return true;
    }

    public override bool onSwitchExit()
    {
        // Exit deactivates the NPC, but a MoveOnSwitch behavior stays active, so its current move
        // keeps running.
        _active = false;

        if (mazeBehavior.GetType() == typeof(MoveOnSwitch))
        {
            _active = true;
        }

        return true;
    }

    public override bool onSwitchToggle()
    {
        _active = !_active;

        if (mazeBehavior.GetType() == typeof(MoveOnSwitch))
        {
            ((MoveOnSwitch)mazeBehavior).goToNextPoint();
            _active = true;
        }

        return true;
    }
}
