/*
 * A bouncing key that hides itself and is handed to the player's MazeController the first time the
 * player walks into it. LockedDoor reads InInventory to decide whether it may open.
 */
using UnityEngine;

[RequireComponent(typeof(PuzzleItem))]
public class CollectibleKey : InteractableObject
{
	protected bool inInventory;
	
	public bool InInventory
	{
		get { return inInventory; }
	}

	public override bool isTappable
	{
		get
		{
			return false;
		}
	}
	
	public override void start()
	{
		setDefaultOutline();
		// Necessary in case the key is preplaced
		foreach(Renderer r in this.gameObject.GetComponentsInChildren<Renderer>())
		{
			r.enabled = !inInventory;
		}
		
		if(this.gameObject.collider)
		{
			this.gameObject.collider.enabled = !inInventory;
		}
	}
	
	public override void update()
	{
		// The bounce loop restarts only while the key is uncollected, so it stops once the key is
		// picked up.
		if(!inInventory && !this.gameObject.animation.IsPlaying("bounce"))
		{
			this.gameObject.animation.Play("bounce");
		}
	}
	
	void OnTriggerEnter(Collider collidee)
	{
		// The flag is set first, so later trigger hits from the player do nothing.
		if(!inInventory && collidee.gameObject.tag == "Player")
		{
			inInventory = true;
			MazeController pcontroller = GameManager.GetCurrentPlayer().gameObject.GetComponent<MazeController>();
			pcontroller.AddCollectible(this.gameObject.GetComponent<PuzzleItem>());
			
			foreach(Renderer r in this.gameObject.GetComponentsInChildren<Renderer>())
			{
				r.enabled = false;
			}
			
			if(this.gameObject.collider)
			{
				this.gameObject.collider.enabled = false;
			}
			
			if (this.gameObject.GetComponent<SoundController>() != null)
			{
				this.gameObject.GetComponent<SoundController>().playRandom(true);
			}
		}
	}
	
	public override bool onTouch(GameObject obj)
	{
		highlight(Color.white);
		return false;
	}
}
