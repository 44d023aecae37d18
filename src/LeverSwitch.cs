/*
 * Runs a lever the player toggles when in range, which shows a fading on/off icon and switches its
 * linked objects. start swaps the icon prefabs for instances parented above the lever and caches
 * the player, which is shared by every lever. update shows the icon for the current state while
 * the player is near and fades it out after they leave. onRelease flips the state and sends up to
 * five linked objects to the maze camera for panning, pausing the game first. It plays sound and
 * animation, then calls onSwitchToggle directly on the linked objects that were not handed to the
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeverSwitch : InteractableObject
{
    public List<GameObject> linkedObjects;
    public GameObject switchOnIcon;
    public GameObject switchOffIcon;
    private float iconActivateTime;
    private int iconFadeTime = 1;
    public AnimationClip inactiveAnimation;
    public AnimationClip activeAnimation;

    public bool isToggled;
    /// <summary>
    /// Static, so all levers share one cached player. It is searched for again whenever it is
    /// missing.
    /// </summary>
    private static GameObject thePlayer;

    public override void start()
    {
        if (isToggled)
        {
            gameObject.animation.Play(activeAnimation.name);
        }
        else
        {
            gameObject.animation.Play(inactiveAnimation.name);
        }
        // From here on switchOnIcon and switchOffIcon hold the scene instances rather than the
        // prefabs. Both sit 3.5 units above the lever, start hidden and have their renderQueue
        // raised by 5 so they draw later than before.
        switchOnIcon = (GameObject)Instantiate(switchOnIcon, new Vector3(transform.position.x, transform.position.y + 3.5f, transform.position.z), Quaternion.identity);
        switchOnIcon.active = false;
        switchOnIcon.renderer.material.renderQueue += 5;
        switchOnIcon.transform.parent = gameObject.transform;
        switchOffIcon = (GameObject)Instantiate(switchOffIcon, new Vector3(transform.position.x, transform.position.y + 3.5f, transform.position.z), Quaternion.identity);
        switchOffIcon.active = false;
        switchOffIcon.renderer.material.renderQueue += 5;
        switchOffIcon.transform.parent = gameObject.transform;
        if (!thePlayer)
        {
            thePlayer = GameObject.FindGameObjectWithTag("Player");
        }
    }

    public override void update()
    {
        if (!thePlayer)
        {
            thePlayer = GameObject.FindGameObjectWithTag("Player");
        }
        // The activation time is reset on every frame the player is in range, so the icon stays at
        // full alpha and only starts fading once the player leaves.
        if (inRange(thePlayer))
        {
            if (isToggled)
            {
                switchOnIcon.active = true;
                switchOffIcon.active = false;
                iconActivateTime = Time.time;
            }
            else
            {
                switchOffIcon.active = true;
                switchOnIcon.active = false;
                iconActivateTime = Time.time;
            }
        }
        if (switchOffIcon.active || switchOnIcon.active)
        {
            // Time.time is a float, so the int iconFadeTime does not cause integer division.
            // Example: 0.25 s after the last reset, alpha is (1 - 0.25) / 1 = 0.75. Once more than
            // 1 s has passed, the test fails and both icons are hidden.
            if (iconFadeTime - (Time.time - iconActivateTime) >= 0)
            {
                float alpha = (iconFadeTime - (Time.time - iconActivateTime)) / iconFadeTime;
                Color iconColor = new Color(1, 1, 1, alpha);
                switchOffIcon.renderer.material.SetColor("_Color", iconColor);
                switchOnIcon.renderer.material.SetColor("_Color", iconColor);
            }
            else
            {
                switchOnIcon.active = false;
                switchOffIcon.active = false;
            }
        }
    }

    void OnDrawGizmos()
    {
        foreach (GameObject linkedObj in linkedObjects)
        {
            if (linkedObj != null)
            {
                Gizmos.DrawLine(gameObject.transform.position, linkedObj.transform.position);
            }
        }

    }

    public override bool onTouch(GameObject player)
    {
        if (!inRange(player))
        {
            highlight(Color.yellow);
            return false;
        }
        highlight(Color.green);
        return true;
    }

    public override bool onRelease(GameObject player)
    {
        if (!inRange(player))
        {
            return false;
        }
        
        
        // The state flips first so the animation chosen below matches the new state.
        isToggled = !isToggled;

		List<InteractableObject> addedObjects = new List<InteractableObject>();

		//make sure the camera pans to each of the objects. Stop looking for objects once we reach
		//our limit of 5.
		Camera mazeCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		foreach (GameObject obj in linkedObjects)
		{
			if (obj && obj.tag != "DoNotPan")
			{
				addedObjects.Add(obj.GetComponent<InteractableObject>());
				// Null entries and objects tagged DoNotPan are skipped, and collection stops at
				// the fifth qualifying object.
				if (addedObjects.Count >= 5)
				{
					break;
				}
			}
		}

		// The game is paused before the camera controller gets the list, and only when at least
		// one object qualified.
		if (addedObjects.Count > 0)
		{
			GameStateManager.GetInstance().Pause(false);
			MazeCameraControl camControl = mazeCamera.GetComponent<MazeCameraControl>();
			camControl.SetPanObjects(addedObjects);
		}
		
		
		if (gameObject.GetComponentInChildren<SoundController>())
		{
			gameObject.GetComponentInChildren<SoundController>().playRandom();
		}
		
		
		
        if (isToggled)
        {
            gameObject.animation.Play(activeAnimation.name);
        }
        else
        {
            gameObject.animation.Play(inactiveAnimation.name);
        }
        player.GetComponentInChildren<MazeController>().SwitchObject(gameObject);


        if (audio != null)
        {
            audio.Play();
        }

        //toggle the linked objects
        foreach (GameObject linkedObject in linkedObjects)
        {
			// Objects handed to the camera are matched by their InteractableObject component and
			// skipped here, so this loop only covers the rest. Every remaining non-null linked
			// object needs a component implementing ISwitchListener.
			if (linkedObject && !addedObjects.Contains(linkedObject.GetComponent<InteractableObject>()))
			{
                ((ISwitchListener)linkedObject.GetComponent(typeof(ISwitchListener))).onSwitchToggle();
			}
        }

        return true;
    }
}
