/*
 * A one-time item pickup. If the store already lists its item as visible, it is replaced by a gold
 * object at spawn. Otherwise, touching it records the item as found, shows a popup and flies it
 * toward the upper left of the screen. On arrival it notifies listeners and destroys itself.
 */
using UnityEngine;

[AddComponentMenu ("Items/NonFarmable")]
public class NonFarmable : MazeEventSubject
{
	public UnlockableItem _item;
	public GameObject _gold;

	private Vector3 inventoryPosition;
	private Camera _combatCamera;
	private bool collected;

	void Start()
	{
		// Destroy takes effect at the end of the frame, so the camera and target below are still
		// set on the replaced object.
		if(ItemStoreDataBase.getInstance().getItemByItemName(_item.name).isVisible)
		{
			Instantiate(_gold, transform.position, Quaternion.identity);
			Destroy(this.gameObject);
		}

		_combatCamera = UICamera.GetInstance().GetComponent<Camera>();
		inventoryPosition = new Vector3(0.1f, 0.85f, 0f);
	}

	void Update()
	{
		// The flight pauses whenever the game leaves maze mode and resumes from the same point.
		if(collected && GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode)
		{
			Vector3 newScreenPos = _combatCamera.WorldToScreenPoint(this.gameObject.transform.position);
            Vector2 normalizedScreenPos = new Vector2(newScreenPos.x / Screen.width, newScreenPos.y / Screen.height);
            Vector3 lerpedScreenPos = Vector3.Slerp(new Vector3(normalizedScreenPos.x, normalizedScreenPos.y, 0f), inventoryPosition, Time.deltaTime * 2f);
            newScreenPos = new Vector2(lerpedScreenPos.x, lerpedScreenPos.y);
            // Placed 20 units in front of the UI camera, matching the z that collect gives it.
            this.gameObject.transform.position = _combatCamera.ScreenToWorldPoint(new Vector3(newScreenPos.x * Screen.width, newScreenPos.y * Screen.height, 20f));

			float dist = Vector2.Distance(newScreenPos, inventoryPosition);
			
			if(dist <= 0.01f)
			{
				MazeEvent me = ScriptableObject.CreateInstance<MazeEvent>();
				me.Init(MazeEventType.CollectCollectible);
				me.SetSource(this);
				NotifyListeners(me, true);
				Destroy(this.gameObject);
			}
		}
	}

	void OnTriggerEnter(Collider collidee)
	{
		if(collidee.tag == "Player")
		{
			MazeSystem.GetInstance()._foundItems.Add(_item);

			NonFarmablePopup.CreatePopup(_item, true);

			collect();
		}
	}

	private void collect()
	{
		collected = true;
		
		Vector3 screenPos = UICamera.GetInstance().ConvertFromGameToUIWorld(Camera.main, this.transform.position, 1f);
		
		UI3DIcon lootFlash = null;
		// The flash grows from zero at rate 3 toward a 256 scaled width and fades over 0.5 s
		// without destroying itself. LifetimeEffect then removes it after 0.25 s.
		lootFlash = UI3DIcon.Create3DIcon("loot_flash");
		lootFlash.SetScreenPosition(screenPos, -1f);
		FadeIconEffect fade = lootFlash.gameObject.AddComponent<FadeIconEffect>();
		fade._fadeTime = 0.5f;
		fade._destroyWhenFinished = false;
		GrowIconEffect grow = lootFlash.gameObject.AddComponent<GrowIconEffect>();
		grow._growRate = 3f;
		grow._maxSize = lootFlash.GetScaledWidth(256);
		grow._startSize = 0f;
		LifetimeEffect life = lootFlash.gameObject.AddComponent<LifetimeEffect>();
		life._killWhenFinished = true;
		life._lifeTime = 0.25f;
		
		GameObject particle = (GameObject)Instantiate(AssetLoader.Load("Effects/particles_sparkles", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		particle.transform.parent = this.gameObject.transform;
		particle.transform.localPosition = Vector3.zero;
		
		this.transform.position = new Vector3(screenPos.x, screenPos.y, 20f);
		this.transform.rotation = Quaternion.identity;
		this.transform.Rotate(270f, 0f, 0f);
	}
}
