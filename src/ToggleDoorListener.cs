/*
 * Runs a door that linked switches open and close, and that makes the pathfinding node under it
 * costlier while shut. isOpen records the state: onSwitchEnter opens, onSwitchExit closes and
 * onSwitchToggle picks whichever applies. Each queues its animation, plays a sound if a
 * SoundController is present and shifts the node's weight by _pathWeight. Each returns true only
 * when the state actually changed.
 */
using UnityEngine;

// Creates a door that acts as a switch.

public class ToggleDoorListener : InteractableObject
{
    public string inactiveAnimation;
    public string activeAnimation;
    public bool isOpen;
    private SoundController _soundController;
    protected PathNode _doorNode;

    public override bool isTappable
    {
        get { return false; }
    }

    /// <summary>
    /// Sets the weight outright rather than adding to it. If assigned before start, it uses
    /// whatever _pathWeight holds at that moment instead of 100.
    /// </summary>
    public PathNode doorNode {
        set {
            _doorNode = value;
            _doorNode.weight = isOpen ? PathNode.DEFAULT_WEIGHT : _pathWeight;
        }
    }

    public override void start()
    {
        _soundController = gameObject.GetComponent<SoundController>();

        // Extra path cost while the door is shut; opening subtracts it from the node and closing
        // adds it back.
        _pathWeight = 100;
        if (isOpen)
        {
            gameObject.animation.Play(activeAnimation);
        }
        else
        {
            gameObject.animation.Play(inactiveAnimation);
        }
    }

    public override bool onSwitchEnter()
    {
        // A second open request is ignored and returns false, so the node's weight is never
        // lowered twice by several switches.
        if (!isOpen)
        {
            if (_soundController != null) {
                _soundController.playRandom();
            }
            flash(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z));
            // Queued, so the open animation waits for any animation already playing to finish.
            gameObject.animation.PlayQueued(activeAnimation);
            isOpen = true;
            if (_doorNode != null)
            {
                _doorNode.weight -= _pathWeight;
            }
            return true;
        }
        return false;
    }

    public override bool onSwitchExit()
    {
        if (isOpen)
        {
            if (_soundController != null)
            {
                _soundController.playRandom();
            }
            gameObject.animation.PlayQueued(inactiveAnimation);
            isOpen = false;
            if (_doorNode != null) {
                _doorNode.weight += _pathWeight;
            }
            return true;
        }
        return false;
    }

    public override bool onSwitchToggle()
    {
        if (isOpen)
        {
            return onSwitchExit();
        }

        return onSwitchEnter();
    }
}
