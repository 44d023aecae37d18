/*
 * A per-maze token remembered in PlayerPrefs. If it was already collected, it is swapped for
 * another object at spawn. Otherwise, touching it flies it toward the top right of the screen; it
 * then credits the player, fires a CollectCollectible event, saves the flag and destroys itself.
 */
using UnityEngine;

[RequireComponent (typeof (CollectibleItem))]
[AddComponentMenu ("Items/UpgradeToken")]
public class UpgradeToken : MazeEventSubject
{
	public int _uniqueID;
	public GameObject _objectToSwap;

	private Vector3 inventoryPosition;
	private Camera _combatCamera;
	private bool collected;

	private void Start()
	{
		// The key joins "Token:", the loaded maze and the ID; for example, maze "Caves" with ID 3
		// gives "Token:Caves3". GetInt returns 0 for a missing key, so a never-collected token
		// stays in place.
		if(PlayerPrefs.GetInt("Token:" + GameStateManager.GetInstance()._currentLoadedMaze + _uniqueID) == 1)
		{
			Instantiate(_objectToSwap, transform.position, Quaternion.identity);
			// Destroy is deferred to the end of the frame, so the rest of Start still runs.
			Destroy(this.gameObject);
		}

		_combatCamera = UICamera.GetInstance().GetComponent<Camera>();

		inventoryPosition = new Vector3(0.9f, 0.9f, 0f);
	}
	
	void Update()
	{
		if(collected)
		{
			Vector3 newScreenPos = _combatCamera.WorldToScreenPoint(this.gameObject.transform.position);
            Vector2 normalizedScreenPos = new Vector2(newScreenPos.x / Screen.width, newScreenPos.y / Screen.height);
            // With t = deltaTime*2, about 0.033 at 60 fps, each frame closes a small part of the
            // gap to (0.9, 0.9), so the flight eases out.
            Vector3 lerpedScreenPos = Vector3.Slerp(new Vector3(normalizedScreenPos.x, normalizedScreenPos.y, 0f), inventoryPosition, Time.deltaTime * 2f);
            newScreenPos = new Vector2(lerpedScreenPos.x, lerpedScreenPos.y);
            this.gameObject.transform.position = _combatCamera.ScreenToWorldPoint(new Vector3(newScreenPos.x * Screen.width, newScreenPos.y * Screen.height, 1f));

			float dist = Vector2.Distance(newScreenPos, inventoryPosition);
			
			if(dist <= 0.01f)
			{
				MazeEvent me = ScriptableObject.CreateInstance<MazeEvent>();
				me.Init(MazeEventType.CollectCollectible);
				me.SetSource(this);
				NotifyListeners(me, true);
				GameManager.GetCurrentPlayer().AddCollectible(this.GetComponent<CollectibleItem>());

				// Saved after crediting, so the next load of this maze swaps the token out instead
				// of offering it again.
				PlayerPrefs.SetInt("Token:" + GameStateManager.GetInstance()._currentLoadedMaze + this._uniqueID, 1);
				
				Destroy(this.gameObject);
			}
		}
	}
	
	private void OnTriggerEnter(Collider collidee)
	{
		if(collidee.tag == "Player")
		{
			collect();
		}
	}

	private void collect()
	{
		collected = true;
		// Raising the render queue by 5 on the root and on the first child renderer draws the
		// token after geometry at its former queue.
		this.GetComponent<Renderer>().material.renderQueue += 5;
		this.GetComponentInChildren<Renderer>().material.renderQueue += 5;
		
		Vector3 screenPos = UICamera.GetInstance().ConvertFromGameToUIWorld(Camera.main, this.transform.position, 1f);
		
		UI3DIcon lootFlash = null;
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
		
		this.transform.position = screenPos;
		this.transform.rotation = Quaternion.identity;
		this.transform.Rotate(270f, 0f, 0f);
	}
}
