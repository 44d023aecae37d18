/*
 * Runs a pressure plate that switches its linked objects on while something rests on it and off
 * again when it is left. With a nonzero timeDelay, switching off waits until nothing has stayed on
 * the plate for that long, and a ticking sound plays meanwhile. Any collider presses the plate.
 * The tag and name checks only decide whether up to five linked objects are handed to the maze
 * camera for panning; the others get onSwitchEnter directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


// The pressure plate is a switch that is onSwitchEnter when an object is on it
// and has onSwitchExit when the object is removed from atop it.

public class PressurePlate : InteractableObject
{
    public List<InteractableObject> linkedObjects;
    public float timeDelay;
    private float exitTime;
    public AnimationClip downAnim;
    public AnimationClip upAnim;
    /// <summary>
    /// True while the plate is released. OnTriggerStay uses it to press the plate again after a
    /// delayed release has fired.
    /// </summary>
    private bool up;
    PlaySoundsOverTime _ticker;

    public override bool isTappable
    {
        get { return false; }
    }

    public override void update()
    {
        // An exitTime of 0 means no countdown is running.
        if (timeDelay != 0 && exitTime != 0)
        {
            _ticker.DoUpdate(Time.deltaTime);
            // Example: with timeDelay 4 and the last stay frame at 10.0, the first update after
            // 14.0 sends onSwitchExit to every listener and raises the plate.
            if (Time.time > exitTime + timeDelay)
            {
                foreach (ISwitchListener listener in linkedObjects)
                {
                    listener.onSwitchExit();
                }
                exitTime = 0;
                if (upAnim != null)
                {
                    animation.Play(upAnim.name);
                }
                up = true;
            }
        }
    }

    public override void start()
    {
        _ticker = gameObject.AddComponent<PlaySoundsOverTime>();
        // Example schedules: timeDelay 5 adds (0.25, 3.0) and (1.0, 2.0). timeDelay 2 adds only
        // (1.0, 2.0), and a delay of 0 adds nothing.
        float remainTime = timeDelay;
        if (remainTime >= 3.0f)
        {
            _ticker.AddTimeSwitch(0.25f, 3.0f, (AudioClip)AssetLoader.Load("Sounds/Interactables/Tick_1", typeof(AudioClip)));
            remainTime -= 3.0f;
        }
        if (remainTime > 0)
        {
            _ticker.AddTimeSwitch(1.0f, remainTime, (AudioClip)AssetLoader.Load("Sounds/Interactables/Tick_1", typeof(AudioClip)));
        }
        _ticker.Reset();
        setDefaultOutline();

        _pathWeight = PathNode.DEFAULT_WEIGHT;

        up = true;
    }

    void OnDrawGizmos()
    {
        foreach (InteractableObject linkedObj in linkedObjects)
        {
            Gizmos.DrawLine(gameObject.transform.position, linkedObj.transform.position);
        }
    }

    void OnTriggerEnter(Collider collidee)
    {
        // Stepping back on while a countdown runs only restarts the countdown and ticker.
        // Listeners are not told to enter again, because they were never told to exit.
        if (exitTime > 0 && timeDelay != 0) {
            exitTime = Time.time;
            _ticker.Reset();
            return;
        }
        
		List<InteractableObject> addedObjects = new List<InteractableObject>();
		
		// Player, named block and mirror colliders trigger a camera pan. Any other collider still
		// presses the plate and notifies every listener below.
		if( collidee.tag == "Player" || collidee.name == "slidebox" || collidee.name == "slidebox_medieval" || collidee.name.Contains("IceBlock") || collidee.name == "Light Mirror")
		{
			//make sure the camera pans to each of the objects. Stop looking for objects once we reach
			//our limit of 5.
			Camera mazeCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
			foreach (InteractableObject obj in linkedObjects)
			{
				if (obj.tag != "DoNotPan")
				{
					addedObjects.Add(obj);
					if (addedObjects.Count >= 5)
					{
						break;
					}
				}
			}

			if (addedObjects.Count > 0)
			{
				GameStateManager.GetInstance().Pause(false);
				MazeCameraControl camControl = mazeCamera.GetComponent<MazeCameraControl>();
				camControl.SetPanObjects(addedObjects);
			}
			
		}

		if (gameObject.GetComponent<SoundController>())
		{
			gameObject.GetComponent<SoundController>().playRandom();
		}
		
		// Listeners handed to the camera are skipped here; the rest are switched on immediately.
		foreach (InteractableObject listener in linkedObjects)
		{
			if (!addedObjects.Contains(listener))
			{
				listener.onSwitchEnter();
			}
		}
		
		if (downAnim != null) {
			animation.Play(downAnim.name);
		}
        up = false;
    }

    void OnTriggerStay(Collider collidee) {
        if (up) {
            OnTriggerEnter(collidee);
        }
        // Refreshed on every stay frame, so any countdown measures time from the last frame
        // something was on the plate.
        exitTime = Time.time;
        _ticker.Reset();
    }

    void OnTriggerExit(Collider collidee)
    {
        // With a delay, releasing is left to update once the countdown set in OnTriggerStay
        // expires.
        if (timeDelay != 0)
        {
            return;
        }
        
        if (upAnim != null)
        {
            animation.Play(upAnim.name);
        }
        up = true;
        
		exitTime = 0;
		
        foreach (ISwitchListener listener in linkedObjects)
        {
            listener.onSwitchExit();
        }
    }

    public override bool onTouch(GameObject player)
    {
        // calculate distance between player and light switch
        Vector3 playerPos = player.transform.position;
        Vector3 switchPos = gameObject.transform.position;
        float distance = (playerPos - switchPos).magnitude;
        if (distance > 5.0f)
        {
            highlight(Color.yellow);
        }
        else
        {
            highlight(Color.green);
        }
        return false;
    }
}
