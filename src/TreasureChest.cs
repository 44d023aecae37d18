using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A chest opens only once. Its contents stay where they were placed until it opens, then move
/// above it.
/// </summary>
public class TreasureChest : InteractableObject
{
	public List<GameObject> chestContents;	//The list of treasures (or items) that are stored inside the treasure chest
	public bool isOpen;                     //Determines whether or not the treasure chest is currently open
	
	public override void start()
	{
		if(isOpen)
		{
			this.animation.Play("open");
		}
		else
		{
			this.animation.Play("closed");
		}
	}
	
	public override bool isTappable
	{
		get
		{
			return !isOpen;
		}
	}
	
	public override bool onTouch(GameObject player)
	{
		if(isOpen) { return false; } //If the chest is already open, there's no need to run the rest of this function
		
		if(inRange(player))
		{
			highlight(Color.green);
		}
		else
		{
			highlight(Color.yellow);
		}
		
		// isOpen is always false here, so touching never reports a consumed tap, whether or not
		// the player is in range.
		return isOpen;
	}

	/// <summary>
	/// Walking into the chest opens it through the same path as a tap.
	/// </summary>
	public void OnTriggerEnter(Collider colidee)
	{
		if( colidee.tag.Equals("Player") )
			this.onRelease(colidee.gameObject);
	}
	
	public override bool onRelease(GameObject player)
	{
		if(isOpen || !inRange(player)) { return false; } //If the chest is already open or out of range, there's no need to run the rest of this function
		
		this.animation.Play("open");
		
		player.GetComponent<MazeController>().OpenObject(this.gameObject);

		//play random sound
		if (this.gameObject.GetComponent<SoundController>() != null)
		{
			this.gameObject.GetComponent<SoundController>().playRandom(false);
		}

		// The open flash appears 1.5 units above the chest.
		Vector3 flashPosition = new Vector3(this.transform.position.x, this.transform.position.y + 1.5f, this.transform.position.z);
		Instantiate(AssetLoader.Load("Effects/open_flash", typeof(GameObject)), flashPosition, Quaternion.identity);
		isOpen = true;
		
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		// The collider is disabled so the opened chest no longer blocks the player or fires
		// triggers.
		if(boxCollider) { boxCollider.enabled = false; }

		grantXP();
        StatsTracker.GetInstance().openChest();
		foreach(GameObject item in chestContents)
		{
			// Null entries in chestContents are skipped. Each item is placed 0.5 units above the
			// chest.
			if(item) { item.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 0.5f, this.transform.position.z); }
		}
		return true;
	}
}
