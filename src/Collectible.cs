/*
 * When the player, one of several named objects or an in-range touch reaches the item, it is moved
 * into UI-camera space and flies each frame toward an on-screen inventory spot chosen by item
 * type. On arrival it is credited to the player and a CollectCollectible event goes to listeners.
 * start must run before collection, since it caches the UI camera and the target spot.
 */
using UnityEngine;

[RequireComponent(typeof(CollectibleItem))]
public class Collectible : InteractableObject
{
	private Camera _uiCamera;
	private Vector3 inventoryPosition;
	private UICamera uiCamera;
	private bool collected;

	public override bool isTappable
	{
		get { return false; }
	}

	public override void start()
	{
		uiCamera = UICamera.GetInstance();
		_uiCamera = uiCamera.GetComponent<Camera>();

		// Targets are screen fractions from 0 to 1 across and up. The potion slot at 0.92 sits
		// near the right edge, and unlisted types fall back to 0.605, 0.90.
		switch(this.GetComponent<CollectibleItem>()._collectibleType)
		{
		case ItemType.Crystal: inventoryPosition = new Vector3(0.765f, 0.94f, 0f); break;
		case ItemType.Gold: inventoryPosition = new Vector3(0.595f, 0.94f, 0f); break;
		case ItemType.Potion: inventoryPosition = new Vector3(0.92f, 0.94f, 0f); break;
		default: inventoryPosition =  new Vector3(0.605f, 0.90f, 0f); break;
		}
	}
	
	void Update()
	{
		if(collected)
		{
			Vector3 newScreenPos = _uiCamera.WorldToScreenPoint(this.gameObject.transform.position);
            Vector2 normalizedScreenPos = new Vector2(newScreenPos.x / Screen.width, newScreenPos.y / Screen.height);
            // Both points are treated as vectors from the origin. With t = deltaTime*2, about
            // 0.033 at 60 fps, each frame covers a small slice of the gap, so the flight slows as
            // it nears the slot.
            Vector3 lerpedScreenPos = Vector3.Slerp(new Vector3(normalizedScreenPos.x, normalizedScreenPos.y, 0f), inventoryPosition, Time.deltaTime * 2f);
            newScreenPos = new Vector2(lerpedScreenPos.x, lerpedScreenPos.y);
            this.gameObject.transform.position = _uiCamera.ScreenToWorldPoint(new Vector3(newScreenPos.x * Screen.width, newScreenPos.y * Screen.height, 1f));

			float dist = Vector2.Distance(newScreenPos, inventoryPosition);
			
			// Arrival means within 0.01 in normalized screen units. With no player, the item is
			// only destroyed, with no credit and no event.
			if(dist <= 0.01f)
			{
				PlayerData player = GameManager.GetInstance().GetPlayer();
				
				if(player != null)
				{
					player.AddCollectible(this.gameObject.GetComponent<CollectibleItem>());

					MazeEvent me = ScriptableObject.CreateInstance<MazeEvent>();
					me.Init(MazeEventType.CollectCollectible);
					me.SetSource(this);
					NotifyListeners(me, true);
				}
				else
				{
					GameObject.Destroy(this.gameObject);
				}
			}
		}
	}

	private void OnTriggerEnter(Collider collidee)
	{
		if(collidee.tag == "Player" || collidee.name == "slidebox" || collidee.name == "slidebox_medieval" || collidee.name == "Light Mirror")
		{
			collect();
		}
	}

	public override bool onTouch(GameObject player)
	{
		if(inRange(player)) { collect(); }
		return false;
	}

	private void collect()
	{
		collected = true;
		// Raising the render queue by 5 on the root and on the first child renderer makes the item
		// draw after geometry at its former queue while it crosses the screen.
		this.GetComponent<Renderer>().material.renderQueue += 5;
		this.GetComponentInChildren<Renderer>().material.renderQueue += 5;
		
		Vector3 screenPos = uiCamera.ConvertFromGameToUIWorld(Camera.main, this.transform.position, 1f);
		GameObject particle = (GameObject)Instantiate(AssetLoader.Load("Effects/particles_sparkles", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		particle.transform.parent = this.gameObject.transform;
		particle.transform.localPosition = Vector3.zero;
		
		this.transform.position = screenPos;
		this.transform.rotation = Quaternion.identity;
		this.transform.Rotate(270f, 0f, 0f);

		this.GetComponent<ItemSounds>().PlayRandomPickupSound();
	}
}
