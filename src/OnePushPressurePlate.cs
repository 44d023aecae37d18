using UnityEngine;
using System;
using System.Collections.Generic;

// this switch differs from the standard pressure plate in that when you step off of it there is a time delay.
// this allows you to push a block off of a pressure plate while keeping it activated.
// the switch also differs in the fact that it only expects stepping on
// and off, not touching or releasing.

public class OnePushPressurePlate : InteractableObject
{
    public List<InteractableObject> linkedObjects;
    public float timeDelay;
    private float exitTime;
    public AnimationClip downAnim;
    public AnimationClip upAnim;
    private bool pressed = false;

    public override bool isTappable
    {
        get { return false; }
    }

    public override void update()
    {
        // With a delay set, listeners get the exit signal timeDelay seconds after the last press
        // or re-entry; an exitTime of 0 means no exit is pending.
        if (timeDelay != 0 && exitTime != 0 && Time.time > exitTime + timeDelay)
        {
            foreach (ISwitchListener listener in linkedObjects)
            {
                listener.onSwitchExit();
            }
            exitTime = 0;
        }
    }

    public override void start()
    {
        setDefaultOutline();

        _pathWeight = PathNode.DEFAULT_WEIGHT;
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
        // After the first press, later entries do nothing while pressed stays true, since nothing
        // clears it.
        if (pressed)
        {
            return;
        }
        if (exitTime > 0 && timeDelay != 0) {
            exitTime = Time.time;
            return;
        }
        
        List<InteractableObject> addedObjects = new List<InteractableObject>();

		// Only the player and named slide blocks start the camera pan; any other collider still
		// signals listeners.
		if( collidee.tag == "Player" || collidee.name == "slidebox" || collidee.name == "slidebox_medieval")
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

		foreach (InteractableObject listener in linkedObjects)
		{
			// Listeners given to the camera pan are not signalled here.
			if (!addedObjects.Contains(listener))
			{
				listener.onSwitchEnter();
			}
		}
		
		if (downAnim != null) {
			animation.Play(downAnim.name);
		}
        pressed = true;
        exitTime = Time.time;
        
    }

    void OnTriggerExit(Collider collidee)
    {
        // With a delay set, leaving the plate does nothing; the exit is sent from update.
        if (timeDelay != 0)
        {
            return;
        }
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
        // Yellow when the player is more than 5 units away, green otherwise; returning false means
        // the touch never triggers the plate.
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
