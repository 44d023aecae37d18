/*
 * Sends objects that stay in its trigger to the coupled target teleporter. OnTriggerStay sends an
 * object once exitTime has passed. The target's receiveTeleport then places a player on itself,
 * records it in teleportedObjects and raises a TeleporterUsed event, while other objects go to its
 * Overflow child. A recorded object is ignored until it leaves the trigger, which stops a player
 * from being sent straight back. A positive timeDelay postpones sending after entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teleporter : InteractableObject {

	public Teleporter target;		//What teleporter we are coupled to.
	public float timeDelay;			//If the is a destination, how long should it wait before receiving?
	protected float exitTime;					//When should we exit?
	public Color color;

	protected Transform overflow;				//Transform to put things that can't pass through me.
	protected HashSet<GameObject> teleportedObjects;
	public override bool isTappable
	{
		get { return false; }
	}
	
	public override void start()
	{
		teleportedObjects = new HashSet<GameObject>();
		setDefaultOutline();
		_pathWeight = 1;
		overflow = transform.FindChild("Overflow");
		
		ParticleAnimator[] particleAnimators = GetComponentsInChildren<ParticleAnimator>();
		foreach(ParticleAnimator particleAnimator in particleAnimators)
		{
			Color[] colors = new Color[5];
			// Each particle animator keeps its five alpha keys but takes this teleporter's RGB
			// color.
			colors[0] = new Color(color.r, color.g, color.b, particleAnimator.colorAnimation[0].a);
 			colors[1] = new Color(color.r, color.g, color.b, particleAnimator.colorAnimation[1].a);
			colors[2] = new Color(color.r, color.g, color.b, particleAnimator.colorAnimation[2].a);
			colors[3] = new Color(color.r, color.g, color.b, particleAnimator.colorAnimation[3].a);
			colors[4] = new Color(color.r, color.g, color.b, particleAnimator.colorAnimation[4].a);
			particleAnimator.colorAnimation = colors;
		}
	}
	
	//Receives another transform and fires off an event to panning.
	public void receiveTeleport(GameObject obj)
	{
		exitTime = Time.time;
		GetComponent<SoundController>().playRandom(true);
		if(obj.tag.Equals("Player"))
		{
			obj.transform.position = transform.position;
			MazeEvent mazeEvent = ScriptableObject.CreateInstance<MazeEvent>();
			mazeEvent.Init(MazeEventType.TeleporterUsed);
			mazeEvent.SetSource(this);
			NotifyListeners(mazeEvent, true);
			teleportedObjects.Add(obj);
		}
		else
		{
			obj.transform.position = overflow.position;
		}
	}
	
	//On Collision, delay the exit or play a sound.
	void OnTriggerEnter(Collider collidee)
	{
		if(teleportedObjects != null && teleportedObjects.Contains(collidee.gameObject))
		{
			return;
		}
		if(timeDelay > 0)
		{
			// Entry pushes exitTime timeDelay seconds ahead, and OnTriggerStay waits for it. With
			// no delay, a sound plays instead.
			exitTime = Time.time+timeDelay;
			return;
		}
		if(gameObject.GetComponent<SoundController>())
		{
			gameObject.GetComponent<SoundController>().playRandom(false);
		}
	}
	
	void OnTriggerStay(Collider collidee)
	{
		if(exitTime < Time.time)
		{
			if(teleportedObjects != null && teleportedObjects.Contains(collidee.gameObject))
			{
				return;
			}
			if(target)
			{
				target.receiveTeleport(collidee.gameObject);
				// After a send, this teleporter waits half a second before sending anything else.
				exitTime = Time.time + 0.5f;
			}
		}
	}
	
	void OnTriggerExit(Collider collidee)
	{
		if(teleportedObjects != null)
		{
			teleportedObjects.Remove(collidee.gameObject);
		}
	}


	public override bool onTouch(GameObject player)
	{
		if(inRange(player))
		{
			highlight(Color.green);
		}
		else
		{
			highlight(Color.yellow);
		}
		return false;
	}
}
