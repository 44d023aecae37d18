using UnityEngine;

[ExecuteInEditMode]
public class BreakableDoor : LockedDoor
{
	public AnimationClip attackAnimation;
	public int hitsToOpen = 1;
	
	private int _hp;

	/// <summary>
	/// HP is reset to hitsToOpen on every start.
	/// </summary>
	void Start()
	{
		_hp = hitsToOpen;
		if(isOpen)
		{
			this.animation.Play(openAnimation.name);
		}
	}
	
	public override bool onRelease(GameObject player)
	{
		if(isOpen || !inRange(player)) { return false; } //If the door is already open or out of range, there's no need to run the rest of this function
		
		// Every hit but the last plays the attack and costs 1 HP. With hitsToOpen 3, the first two
		// hits damage the door and the third opens it.
		if(_hp > 1)
		{
			this.animation.PlayQueued(attackAnimation.name);
			player.GetComponentInChildren<MazeController>().BreakObject(this.gameObject);
			_hp -= 1;
		}
		else
		{
			if(_doorNode != null)
			{
				// The door's cost is taken off its path node so pathing treats the opened doorway
				// as cheap.
				_doorNode.weight -= pathWeight;
			}
			
			BoxCollider boxCollider = GetComponentInChildren<BoxCollider>();
			if(boxCollider) { boxCollider.enabled = false; }
			
			isOpen = true;
			this.animation.PlayQueued(openAnimation.name);
		}

		if (this.gameObject.GetComponent<SoundController>() != null)
		{
			this.gameObject.GetComponent<SoundController>().playRandomInRange(0,2,false);
		}
		return _hp != 0;
	}
}
