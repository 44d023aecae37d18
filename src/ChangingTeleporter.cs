/*
 * A teleporter that cycles through a list of destination teleporters on a timer. start replaces
 * the base setup and tints the particles and light in the current target's color. Update calls
 * switchTarget every timeToChange seconds, which advances the index with wraparound and retints.
 * OnTriggerStay sends overlapping objects to whichever target is current.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangingTeleporter : Teleporter
{
	public List<Teleporter> targets;
	public int currentTarget;
	public float timeToChange;
	/// <summary>
	/// Time.time of the last target switch. Update measures timeToChange from this value.
	/// </summary>
	private float changeTime;

	public override void start ()
	{
		teleportedObjects = new HashSet<GameObject>();
		setDefaultOutline();
		_pathWeight = PathNode.DEFAULT_WEIGHT;
		overflow = transform.FindChild("Overflow");
		changeTime = Time.time;

		Color tempColor = targets[currentTarget].color;
		ParticleAnimator[] anims = GetComponentsInChildren<ParticleAnimator>();
		foreach( ParticleAnimator anim in anims )
		{
			// colorAnimation is assumed to have exactly five keys. Each key keeps its own alpha
			// and takes the target's RGB.
			Color[] newColors = new Color[5];
			newColors[0] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[0].a );
			newColors[1] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[1].a );
			newColors[2] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[2].a );
			newColors[3] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[3].a );
			newColors[4] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[4].a );
			anim.colorAnimation = newColors;
		}
		GetComponentInChildren<Light>().color = tempColor;
	}
	
	void Update()
	{
		// Example: with timeToChange 4, the target switches at roughly 4, 8 and 12 seconds after
		// start.
		if(Time.time > changeTime + timeToChange)
		{
			switchTarget();
			changeTime = Time.time;
		}
	}
	
	private void switchTarget()
	{
		// The index wraps around. With three targets the order is 0, 1, 2, 0.
		currentTarget += 1;
		if(currentTarget >= targets.Count)
		{
			currentTarget = 0;
		}
		
		Color tempColor = targets[currentTarget].color;
		ParticleAnimator[] anims = GetComponentsInChildren<ParticleAnimator>();
		foreach( ParticleAnimator anim in anims )
		{
			Color[] newColors = new Color[5];
			newColors[0] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[0].a );
			newColors[1] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[1].a );
			newColors[2] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[2].a );
			newColors[3] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[3].a );
			newColors[4] = new Color( tempColor.r, tempColor.g, tempColor.b, anim.colorAnimation[4].a );
			anim.colorAnimation = newColors;
		}

		GetComponentInChildren<Light>().color = tempColor;
	}

	void OnTriggerStay (Collider collidee)
	{
		if( exitTime < Time.time )
		{
			// Objects in teleportedObjects are left where they are, even once exitTime has passed.
			if(teleportedObjects.Contains( collidee.gameObject ))
			{
				return;
			}

			// Unity's object truthiness skips a target that is missing or destroyed.
			if(targets[currentTarget] )
			{
				targets[currentTarget].receiveTeleport( collidee.gameObject );
			}
		}
	}
	
	
	
}
