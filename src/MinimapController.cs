/*
 * Replaces the main camera with an orthographic map camera and puts 3D icons for the maze's rooms,
 * keys, locks, enemies and exit under one container. Drags pan the view and pinches zoom it.
 * SetupMazeObjects works out the maze centre and the largest room offsets from it, Update keeps
 * the object at that centre plus the pan offset, and HandleDrag clamps the pan to those offsets.
 * When the icon container reports it is closing, RemoveMinimap undoes each change SetupMinimap
 * made and destroys this object.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class MinimapController : MonoBehaviour, IInputHandler, IGestureHandler, IUIHandler {

	Camera _mapCamera, _mainCamera;
	public Vector3 _camOffset;
	UIContainer _iconContainer;
	MazeInfoPanel infoPanel;
	bool _isActive;
	SlidingPane _mazeInfoSlider;
	GameObject _fog;
	Vector3 _originalFogPosition;
	Vector3 _mazeCenter;
	float _maxXoffset, _maxZoffset;
	bool _isPinching;
	float _originalOrthoZoom, _currentOrthoZoom;
	float _initialPinchDistance;

	/// <summary>
	/// This is the orthographic size used at setup, and it lies inside the 7 to 40 range that
	/// SetZoom enforces.
	/// </summary>
	float DEFAULT_MAP_ZOOM = 30.0f;

	/// <summary>
	/// Loads the prefab and handles setup.
	/// </summary>
	/// <returns>The instance.</returns>
	static public MinimapController CreateInstance() {
		// The prefab comes through AssetLoader, so it is read from the resource bundle when that
		// bundle holds it and from Resources otherwise. The height is set before setup, and the
		// map camera is later parented at local zero, so the camera sits at that height.
		GameObject mapInstance = (GameObject)Instantiate(AssetLoader.Load("Miscellaneous/Minimap",typeof(GameObject)));
		MinimapController controller = mapInstance.GetComponent<MinimapController>();
		controller.SetHeight(20f);
		controller.SetupMinimap();
		return controller;
	}

	/// <summary>
	/// Set defaults.
	/// </summary>
	void Awake () {
		_isActive = false;
		_camOffset = Vector3.zero;
	}

	public UIContainer GetUIContainer() {
		return _iconContainer;
	}
		
	#region IUIHandler implementation
	
	/// <summary>
	/// Only ElementClosing is handled. Clearing _iconContainer first makes RemoveMinimap skip
	/// DestroyElement on the container that is already closing.
	/// </summary>
	public bool HandleUIEvent (UIEvent e) {

		UIEventType eventType = e.GetEventType();		
		switch(eventType)
		{
		case UIEventType.ElementClosing:
			_iconContainer = null;
			RemoveMinimap();
			return true;
		}
		
		return false;
	}

	#endregion

	/// <summary>
	/// Keep the controller offset from the center of the graph.
	/// </summary>
	void Update () {

		// Only x and z follow the maze, and y keeps the current height. For example, a centre of
		// (12.7, 0, -3.2) with a pan of (2, 0, 0) gives x = 12 + 2 = 14 and z = -4.
		gameObject.transform.position = _camOffset + new Vector3(Mathf.FloorToInt(_mazeCenter.x),gameObject.transform.position.y,Mathf.FloorToInt(_mazeCenter.z));
	}

	/// <summary>
	/// Set minimap height (will be centered in graph)
	/// </summary>
	/// <param name="height">Height.</param>	
	public void SetHeight(float height) {

		gameObject.transform.position = new Vector3(gameObject.transform.position.x, height, gameObject.transform.position.z);
	}

	/// <summary>
	/// Sets the minimap zoom level.
	/// </summary>
	/// <param name="level">Zoom level. </param>
	public void SetZoom(float level) {

		// Out-of-range levels are clamped, so 50 becomes 40 and 3 becomes 7. The stored zoom is
		// what the next pinch starts from.
		if (level < 7.0f)
			level = 7.0f;
		if (level > 40.0f)
			level = 40.0f;

		_mapCamera.orthographicSize = level;
		_currentOrthoZoom = level;
	}
	
	/// <summary>
	/// Setup all elements needed for minimap.
	/// </summary>
	public void SetupMinimap() {

		// The pause panel stays hidden while the map is open, and RemoveMinimap shows it again.
		GameStateManager.GetInstance().HidePausePanel();

		_isPinching = false;
		_camOffset = Vector3.zero;

		// The scene needs an object tagged FOG. Its position is saved so RemoveMinimap can put it
		// back.
		_fog = GameObject.FindGameObjectWithTag("FOG");
		_originalFogPosition = _fog.transform.position;
		Vector3 newPos = _originalFogPosition;

		// The fog's z is moved to one of two fixed values, chosen by whether
		// FogOfWarFast.FOG_MULTIPLIER is exactly 1.
		if (FogOfWarFast.FOG_MULTIPLIER == 1.0f)
			newPos.z = -8.58f;
		else
			newPos.z = -20.5f;

		_fog.transform.position = newPos;

		// create new ortho camera and set params
		GameObject cameraInstance = (GameObject)Instantiate(AssetLoader.Load("Cameras/MinimapCameraOnly",typeof(GameObject)));
		_mapCamera = cameraInstance.GetComponent<Camera>();

		_originalOrthoZoom = DEFAULT_MAP_ZOOM;
		_currentOrthoZoom = _originalOrthoZoom;

		// As a child at local zero, the map camera moves with this object as Update pans it.
		cameraInstance.transform.parent = gameObject.transform;
		cameraInstance.transform.localPosition = Vector3.zero;

		// disable main and activate new
		_mainCamera = Camera.main;
		// Camera.main is read before it is disabled, because RemoveMinimap re-enables it through
		// this reference.
		_mainCamera.enabled = false;
		_mapCamera.enabled = true;

		// This must come after _mapCamera is assigned, since SetupIcon projects every icon's
		// position through the map camera.
		SetupMazeObjects();

		// setup info panel
		_isActive = true;
		InputManager.GetInstance().GetInput().AddListener(this);
	
		infoPanel = MazeInfoPanel.CreateMazeInfoPanel();
		infoPanel.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), 0.3f);
		
		GestureManager.GetInstance().AddGestureListener("Pinch", this);

		_fog.GetComponent<FogOfWarFast>().tanFog();

		SetZoom(_currentOrthoZoom);
	}

	public void Init() {
	}

	public bool HandleGestureEvent(GestureEvent e) {
		switch (e.GetEventType()) {
		case GestureEventType.PinchStarted:
			// The pinch payload is a float finger distance. The start distance and the zoom at
			// that moment become the baseline for every following grow or shrink step.
			_initialPinchDistance = (float)e.GetObject();
			_originalOrthoZoom = _currentOrthoZoom;
			_isPinching = true;
			break;
		case GestureEventType.PinchGrow:
		case GestureEventType.PinchShrink:
			float currentDistance = (float)e.GetObject();
			// Closing the fingers raises the orthographic size, which zooms out. A 100 pixel
			// shrink from the start distance adds 2 to the zoom held when the pinch began, so
			// the offsets do not add up across steps.
			SetZoom(_originalOrthoZoom + (_initialPinchDistance - currentDistance) / 50f);
			break;
		// Clearing the flag lets HandleDrag pan again. While it is set, drags return true without
		// moving the view.
		case GestureEventType.PinchEnded:
			_isPinching = false;
			break;
		}

		return false;	// don't block
	}
	
	/// <summary>
	/// Removes the minimap.  Reset various values and components.
	/// </summary>
	void RemoveMinimap () {

		// The steps undo SetupMinimap: pause panel, info panel, fog colour and position, cameras,
		// icons and both listeners, and finally this object itself.
		GameStateManager.GetInstance().ShowPausePanel();

		infoPanel.DestroyElement();
		_fog.GetComponent<FogOfWarFast>().blackFog();
		_fog.transform.position = _originalFogPosition;

		// revert camera settings
		_mainCamera.enabled = true;
		_mapCamera.enabled = false;
		// The camera object is destroyed explicitly, and the reference is cleared so that no later
		// code uses the destroyed camera.
		Destroy(_mapCamera.gameObject);
		_mapCamera = null;

		if (_iconContainer != null) {
			_iconContainer.DestroyElement();
			_iconContainer = null;
		}

		_isActive = false;
		GestureManager.GetInstance().RemoveGestureListener("Pinch", this);
		InputManager.GetInstance().GetInput().RemoveListener(this);
		Destroy(this.gameObject);
	}

	public bool IsActive() {
		return _isActive;
	}

	/// <summary>
	/// Sets up the maze objects.
	/// </summary>
	void SetupMazeObjects() {
	
		// create container
		_iconContainer = UIContainer.CreateContainer();
		// Registering here is what routes the container's closing event to HandleUIEvent and so to
		// RemoveMinimap.
		_iconContainer.AddListener(this);

		// first calc center and max offset
		_mazeCenter = Vector3.zero;
		Vector3 maxPos = Vector3.zero;
		// The minimum starts at float.MaxValue so that the first room always replaces it.
		Vector3 minPos = new Vector3(float.MaxValue, 0, float.MaxValue);
		int numRooms = 0;

		MazeRoom[] rooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];

		if (rooms != null) {
			foreach (MazeRoom r in rooms) {
				SetupEnemyIcons(r.GetEnemies());
				SetupPuzzleItems(r.GetPuzzleItems());
				SetupLockedDoors(r.GetLockedDoors());
				SetupNonFarmables(r.GetNonFarmables());
				SetupSwitches(r.GetSwitches());
				SetupHazards(r.GetHazards());
				SetupPlates(r.GetPressurePlates());
				SetupPortcullis(r.GetToggleDoors());

				Vector3 roomPos = r.GetRoomCenter();
				_mazeCenter += roomPos;

				if (roomPos.x > maxPos.x)
					maxPos.x = roomPos.x;
				if (roomPos.z > maxPos.z)
					maxPos.z = roomPos.z;

				if (roomPos.x < minPos.x)
					minPos.x = roomPos.x;
				if (roomPos.z < minPos.z)
					minPos.z = roomPos.z;

				++numRooms;
			}
		}
		// The centre is the average of the room centres. For rooms at x = 0, 10 and 20 it is 10,
		// and the largest x offset below is max(|10 - 0|, |10 - 20|) = 10.
		_mazeCenter /= numRooms;

		// These offsets bound the drag pan on each axis, so the view can move from the centre out
		// to the farthest room centre and no further.
		_maxXoffset = Mathf.Max(Mathf.Abs(_mazeCenter.x - minPos.x), Mathf.Abs(_mazeCenter.x - maxPos.x));
		_maxZoffset = Mathf.Max(Mathf.Abs(_mazeCenter.z - minPos.z), Mathf.Abs(_mazeCenter.z - maxPos.z));


		// The player and exit icons come after the per-room icons. The scene must contain an
		// ExitPlate, because its gameObject is read directly.
		SetupPlayerIcon();
		SetupExitIcon();

		// Container settings are calculated only once every icon has been parented to it.
		_iconContainer.CalculateContainerSettings();
		_iconContainer.Show();
}

	void SetupPlayerIcon() {
		PlayerData player = GameManager.GetCurrentPlayer();
		UI3DIcon icon = UI3DIcon.Create3DIcon("UITextures/Minimap/Minimap_Player");
		// Raising the render queue by 6 makes the player and exit icons draw after the other
		// icons.
		icon.renderer.material.renderQueue += 6;
		SetupIcon(icon, player.gameObject);
	}

	void SetupExitIcon() {
		ExitPlate exit = FindObjectOfType(typeof(ExitPlate)) as ExitPlate;
		UI3DIcon icon = UI3DIcon.Create3DIcon("UITextures/Minimap/Minimap_Exit");
		icon.renderer.material.renderQueue += 6;
		SetupIcon(icon, exit.gameObject);
	}

	void SetupEnemyIcons(CharacterCombatController[] enemies) {
		if (enemies != null) {
			UI3DIcon icon;
			foreach (CharacterCombatController enemy in enemies) {
				icon = UI3DIcon.Create3DIcon(enemy.GetCharacterData()._characterIcon);
				SetupIcon(icon, enemy.gameObject);
			}
		}
	}

	void SetupHazards(DealDamage[] hazards) {
		if (hazards != null) {
			UI3DIcon icon;
			foreach (DealDamage hazard in hazards) {
				icon = UI3DIcon.Create3DIcon("UITextures/HUD/Enemy/HazardIcon");
				SetupIcon(icon, hazard.gameObject);
			}
		}
	}

	void SetupNonFarmables(NonFarmable[] nonFarmables) {
		if (nonFarmables != null) {
			UI3DIcon icon;
			foreach (NonFarmable nonFarmable in nonFarmables) {
				icon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/LootItem");
				SetupIcon(icon, nonFarmable.gameObject);
			}
		}
	}

	void SetupSwitches(LeverSwitch[] switches) {
		if (switches != null) {
			UI3DIcon icon;
			foreach (LeverSwitch s in switches) {
				icon = UI3DIcon.Create3DIcon("UITextures/Minimap/Minimap_Switch");
				SetupIcon(icon, s.gameObject);
			}
		}
	}

	void SetupPlates(PressurePlate[] plates) {
		if (plates != null) {
			UI3DIcon icon;
			foreach (PressurePlate p in plates) {
				icon = UI3DIcon.Create3DIcon("UITextures/Minimap/Minimap_PressurePlate");
				SetupIcon(icon, p.gameObject);
			}
		}
	}

	void SetupPortcullis(ToggleDoorListener[] doors) {
		if (doors != null) {
			UI3DIcon icon;
			foreach (ToggleDoorListener d in doors) {
				// Toggle doors on layer 23 get no icon.
				if (d.gameObject.layer != 23) {
					icon = UI3DIcon.Create3DIcon("UITextures/Minimap/Minimap_Portcullis");
					SetupIcon(icon, d.gameObject);
				}
			}
		}
	}

	void SetupPuzzleItems(PuzzleItem[] puzzleItems) {
		if (puzzleItems != null) {
			UI3DIcon icon;
			foreach (PuzzleItem p in puzzleItems) {
				string imagePath = "Textures/UITextures/HUD/Player/";
				switch (p._itemType) {
				case PuzzleItemType.BlueKey :
					imagePath += "Key_Blue";
					break;
				case PuzzleItemType.GreenKey:
					imagePath += "Key_Green";
					break;
				case PuzzleItemType.RedKey:
					imagePath += "Key_Red";
					break;
				case PuzzleItemType.YellowKey:
					imagePath += "Key_Yellow";
					break;
				}
					
				// Every PuzzleItem is expected to carry a CollectibleKey, and keys already in the
				// inventory get no icon.
				bool inInventory = p.GetComponent<CollectibleKey>().InInventory;
				if (!inInventory) {
					icon = UI3DIcon.Create3DIcon((Texture)AssetLoader.Load(imagePath,typeof(Texture)));
					SetupIcon(icon, p.gameObject);
				}
			}
		}
	}

	void SetupLockedDoors(LockedDoor[] lockedDoors) {
		if (lockedDoors != null) {
			UI3DIcon icon;
			foreach (LockedDoor l in lockedDoors) {
				string imagePath = "Textures/UITextures/HUD/Player/";

				// Doors with no required key are skipped. For the rest, the lock colour comes from
				// the PuzzleItem type of the key they need.
				if (l.requiredKey == null)
					continue;

				PuzzleItem p = l.requiredKey.gameObject.GetComponent<PuzzleItem>();
				switch (p._itemType) {
				case PuzzleItemType.BlueKey :
					imagePath += "Lock_Blue";
					break;
				case PuzzleItemType.GreenKey:
					imagePath += "Lock_Green";
					break;
				case PuzzleItemType.RedKey:
					imagePath += "Lock_Red";
					break;
				case PuzzleItemType.YellowKey:
					imagePath += "Lock_Yellow";
					break;
				}

				if (!l.isOpen) {	// unlocked or not
					icon = UI3DIcon.Create3DIcon((Texture)AssetLoader.Load(imagePath,typeof(Texture)));
					SetupIcon(icon, l.gameObject);
				}
			}
		}
	}

	void SetupIcon(UI3DIcon icon, GameObject obj) {

		// Each icon is 128 pixels square and is placed from the map camera's projection of the
		// target. It then sits 2 units above the target in the world and is tilted 90 degrees
		// about x under the container.
		icon.SetPixelDimensions(128,128);		
		icon.SetRelativeScreenPosition(UICamera.GetInstance().ConvertFromGameToUIRelativeScreen(_mapCamera, obj.gameObject.transform.position, 1f),1f);
		icon.gameObject.transform.position = new Vector3(obj.gameObject.transform.position.x, 
		                                                 obj.gameObject.transform.position.y + 2.0f, 
		                                                 obj.gameObject.transform.position.z);

		icon.gameObject.transform.parent = _iconContainer.transform;
		icon.gameObject.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
	}

	#region IInputHandler implementation

	public bool HandleDrag (GameInputEvent e) {
		// During a pinch the drag is consumed without panning, so one gesture does not both zoom
		// and move.
		if (_isPinching)
			return true;

		// capture delta
		Vector2 dir = e.GetDelta();
		// Dividing the delta by 15 scales it to world units. A delta of (30, -45) moves the pan by
		// (2, 0, -3) before clamping, and screen y drives world z.
		_camOffset.x += dir.x/15;
		_camOffset.z += dir.y/15;

		if (_camOffset.x < -_maxXoffset)
			_camOffset.x = -_maxXoffset;
		if (_camOffset.x > _maxXoffset)
			_camOffset.x = _maxXoffset;

		if (_camOffset.z < -_maxZoffset)
			_camOffset.z = -_maxZoffset;
		if (_camOffset.z > _maxZoffset)
			_camOffset.z = _maxZoffset;

		return false;	// don't block
	}

	/// <summary>
	/// The remaining handlers return false, so these input events pass on to other listeners.
	/// </summary>
	public bool HandleTouchDown(GameInputEvent e) {
		return false;				// don't block
	}

	public bool HandleTouch(GameInputEvent e) {
		return false;
	}

	public bool HandleTouchHeld(GameInputEvent e) {
		return false;
	}

	public bool HandleTouchEnd(GameInputEvent e) {
		return false;
	}

	public bool HandleEndDrag (GameInputEvent e) {
		return false;
	}

	public bool HandleAccelerometer(GameInputEvent e) {
		return false;
	}
	
	#endregion
	
}
