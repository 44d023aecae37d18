using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode] //Necessary for the doors to live update their locked state in the editor, rather than purely from code
public class LockedDoor : InteractableObject
{
	public bool isOpen;                      //Determines whether or not the door is initially in the open state
	public GameObject requiredKey;           //The gameobject refering to the key collectible that is required to open this door
	public AnimationClip closedAnimation; //The animation that stays in the closed state
	public AnimationClip openAnimation;   //The animation that plays when the door is opened
	public GameObject lockedIcon;
	
	protected PathNode _doorNode;
	private float iconActivateTime;
	private int iconFadeTime = 5;

	public PathNode doorNode
	{
		set
		{
			this._doorNode = value;

			// The node weight is applied as soon as the node is assigned: 1 if the door is open,
			// otherwise pathWeight.
			this._doorNode.weight = (isOpen) ? PathNode.DEFAULT_WEIGHT : pathWeight;
		}
	}

	public override bool isTappable
	{
		get { return !isOpen; }
	}
	
	public override void start()
	{
		// _pathWeight is 100 while closed and is lowered to 1 below if the door starts open.
		_pathWeight = 100;
		if(isOpen)
		{
			this.animation.Play(openAnimation.name);
		}
		
		// Instantiating only in play mode keeps ExecuteInEditMode from spawning icon copies in the
		// editor. After this, lockedIcon holds the instance, not the prefab.
		if (lockedIcon != null && Application.isPlaying)
		{
			// The icon sits 3.5 units above the door and stays hidden until a locked attempt.
			lockedIcon = (GameObject)Instantiate(lockedIcon, new Vector3(this.transform.position.x, this.transform.position.y + 3.5f, this.transform.position.z), Quaternion.identity);
			lockedIcon.SetActive(false);
			lockedIcon.GetComponent<Renderer>().material.renderQueue += 5;
			lockedIcon.transform.parent = this.gameObject.transform;
		}

		if(isOpen)
		{
			_pathWeight = PathNode.DEFAULT_WEIGHT;
		}
	}

	public override void update()
	{
		if(lockedIcon && lockedIcon.activeSelf)
		{

			if(iconFadeTime - (Time.time - iconActivateTime) >= 0)
			{
				// Alpha falls linearly from 1 to 0 over iconFadeTime seconds, e.g. 2 s after
				// activation it is (5 - 2) / 5 = 0.6. After that the icon is hidden.
				float alpha = (iconFadeTime - (Time.time - iconActivateTime)) / (float)iconFadeTime;
				Color iconColor = new Color(1, 1, 1, alpha);
				lockedIcon.GetComponent<Renderer>().material.SetColor("_Color", iconColor);
			}
			else
			{
				lockedIcon.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// In the editor, a line links the door to its key until the key is collected.
	/// </summary>
	void OnDrawGizmos()
	{
		if(requiredKey != null && !requiredKey.GetComponent<CollectibleKey>().InInventory)
		{
			Gizmos.DrawLine(this.gameObject.transform.position, requiredKey.transform.position);
		}
	}
	
	/// <summary>
	/// Red means the key is missing, yellow means out of range, and green means the door can open.
	/// It returns true only in the green case.
	/// </summary>
	public override bool onTouch(GameObject player)
	{
		if(isOpen) { return false; } //If the door is already open, there's no need to run the rest of this function
		
		if(requiredKey != null && !requiredKey.GetComponent<CollectibleKey>().InInventory)
		{
			highlight(Color.red);
			return false;
		}
		
		if(!inRange(player))
		{
			highlight(Color.yellow);
			return false;
		}
		else
		{
			highlight(Color.green);
		}
		
		return true;
	}

	public void OnTriggerEnter(Collider colidee)
	{
		if( colidee.tag.Equals("Player") )
		{
			// The fog is unveiled on every player contact, even if the door then stays locked.
			GameObject.Find("Fog").GetComponent<FogOfWarFast>().ScheduleUnveil();	// Unveil fog when player unlocks doors
			this.onRelease(colidee.gameObject);
		}
	}
	
	public override bool onRelease(GameObject player)
	{
		if(isOpen || !inRange(player)) { return false; } //If the door is already open or out of range, there's no need to run the rest of this function
		
		// Don't unlock the door if we don't have the key in our inventory
		if(requiredKey != null && !requiredKey.GetComponent<CollectibleKey>().InInventory)
		{			
			// A SkeletonKey passive lets the door open without the key.
			List<PassiveAbility> skeletonKeys = GameManager.GetCurrentPlayer().GetPassiveAbilitiesOfType(PassiveAbilityType.SkeletonKey);
			if(skeletonKeys.Count == 0)
			{
				if (this.gameObject.GetComponent<SoundController>() != null)
				{
					this.gameObject.GetComponent<SoundController>().playSound(3, false);
				}
				if(lockedIcon)
				{
					lockedIcon.SetActive(true);
				}
				// Each failed attempt restarts the icon's fade.
				iconActivateTime = Time.time;
				return false;
			}
		}

		
		//Consume this key by removing it from the player inventory if it exists
		if(requiredKey)
		{
			MazeController pcontroller = GameManager.GetCurrentPlayer().gameObject.GetComponent<MazeController>(); //Get the MazeController so that we can consume the key
			// Whenever a key is assigned, one item of its type is removed, even if a skeleton key
			// opened the door.
			pcontroller.DecrementItem(requiredKey.GetComponent<PuzzleItem>()._itemType, 1);
		}

		openDoor();
		
		return true;
	}

	public void openDoor()
	{
		// isOpen is toggled, so calling this on an open door plays the closed animation.
		isOpen = !isOpen;
		
		if(_doorNode != null)
		{
			// This drops the node's weight by the closed-door cost so pathing treats the doorway
			// as open.
			_doorNode.weight -= pathWeight;
		}
		
		Destroy(lockedIcon);
        
        BoxCollider rootCollider = null;
        BoxCollider doorCollider = null;
        Transform animTransform = null;
        // If the animation lives in a "door_anim" child, its collider is the one to disable. The
        // root's own collider is disabled as well.
        if ((animTransform = transform.FindChild("door_anim")) != null)
        {
            //animation was separated off into a separate object
            doorCollider = animTransform.GetComponent<BoxCollider>();
        }
        else
        {
            doorCollider = GetComponentInChildren<BoxCollider>();
        }
        rootCollider = GetComponent<BoxCollider>();
        if (rootCollider)
            rootCollider.enabled = false;
        if (doorCollider) 
			doorCollider.enabled = false;
		
		if(isOpen)
		{
			this.animation.Play(openAnimation.name);
		}
		else
		{
			this.animation.Play(closedAnimation.name);
		}

		if (this.gameObject.GetComponent<SoundController>() != null)
		{
			this.gameObject.GetComponent<SoundController>().playRandomInRange(0,2,false);
		}
		
		grantXP();
		
		// The event is taken from MazeSystem instead of being created here.
		MazeEvent me = MazeSystem.GetInstance().GetNextMazeEvent();
		me.Init(MazeEventType.DoorOpened);
		me.SetSource(this);
		NotifyListeners(me, true);
	}
}
