/*
 * Builds a debug panel of labeled buttons that stays alive across scene loads; the buttons are
 * grouped into categories, and each one toggles or reports some part of the running game.
 * CreateInstance adds the component to a new GameObject, and Awake then marks it DontDestroyOnLoad
 * and runs Init, which registers the buttons through AddButton. AddButton stores each handler in a
 * dictionary keyed by the button's label and has the button pass that label back with its click
 * events. HandleUIEvent uses the label to find and invoke the handler. Most handlers flip a
 * private flag, apply it to the scene objects they find, then relabel the button with the action
 * the next press will take.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Object = UnityEngine.Object;

/// <summary>
/// Serves as the IUIHandler for its own buttons, because AddButton registers this instance as each
/// button's listener.
/// </summary>
public class TweakerPanel : MonoBehaviour, IUIHandler
{
	// Callback for tweaking
	public delegate void TweakerHandler(ButtonUIElement button);
	public event TweakerHandler TweakerCallback;
	
	/// <summary>
	/// Text colour for every button and category label. Init resets it to white when Awake runs, so
	/// any value assigned earlier is overwritten.
	/// </summary>
	public Color _color;
	
	/// <summary>
	/// Parent of every category container except "None". Showing or hiding it shows or hides all
	/// category buttons and headings together, while the "None" row is unaffected.
	/// </summary>
	private UIContainer _container;
	private int _numButtons;
	/// <summary>
	/// Whether the category buttons are shown. It starts false to match the _container.Hide() at
	/// the end of Init, and ToggleTweaker flips it.
	/// </summary>
	private bool _buttonsEnabled;
	/// <summary>
	/// Per-feature state flags. Init sets them all to true except _charControllersEnabled and
	/// _movingWallsEnabled, which keep the default false, so the first press of those two toggles
	/// turns their objects on.
	/// </summary>
	private bool _lightsEnabled;
	private bool _particlesEnabled;
	private bool _hudEnabled;
	private bool _barrelsEnabled;
	private bool _charControllersEnabled;
	private bool _movingWallsEnabled;
	private bool _collectiblesEnabled;
	private bool _eyesEnabled;
	private bool _dartsEnabled;
	private bool _fireEnabled;
	private bool _playerEnabled;
	private bool _interactablesEnabled;
	private bool _interactableRenderersEnabled;
	private bool _floorsEnabled;
	private bool _enemiesEnabled;
	/// <summary>
	/// This flag and the ones after it are separate from _floorsEnabled. "Disable Walls and Floors"
	/// and the single-part toggles in "Walls and Floors" therefore never update each other's flags
	/// or labels.
	/// </summary>
	private bool _justFloorsEnabled;
	private bool _wallsEnabled;
	private bool _explodersEnabled;
	private bool _pillarsEnabled;
	private bool _wallSpawnersEnabled;
	
	/// <summary>
	/// Maps each button's original label to its handler. Labels must be unique across all
	/// categories because HandleUIEvent uses the label as the only key when dispatching.
	/// </summary>
	private Dictionary<string, TweakerHandler> _callbacks;
	
	// Control Element UI
	private Dictionary<string, UIContainer> _categories;
	/// <summary>
	/// Column index for each category, fixed when the category is first seen as the number of
	/// existing categories minus one. With "None" registered first, "None" gets -1, "Disable" 0,
	/// "Disable 2" 1, "Useful" 2 and "Walls and Floors" 3.
	/// </summary>
	private Dictionary<string, int> _categoryColumns;
	/// <summary>
	/// Number of buttons already placed in each category; it serves as the row index of the next
	/// button.
	/// </summary>
	private Dictionary<string, int> _categoryButtons;
	
	// Hardcoded positions for the button UI
	private static float	CONTROL_ELEMENT_START_X = 0.5f;
	/// <summary>
	/// Position of the "None" row as passed to SetRelativeScreenPosition. Its buttons start at x
	/// 0.5 and step right by ELEMENT_X_SPACING, so "Show" sits at x 0.5 and "FPS Info" at x 0.75,
	/// both at y 0.95.
	/// </summary>
	private static float	CONTROL_ELEMENT_START_Y = 0.95f;
	
	/// <summary>
	/// Grid for category buttons: column c sits at x = 0.1 + 0.25c and row r at y = 0.75 - 0.1r,
	/// with the heading at y 0.85. For example, the fourth "Useful" button (column 2, row 3) lands
	/// at (0.6, 0.45).
	/// </summary>
	private static float	ELEMENT_STARTING_XPOS = 0.1f;
	private static float	ELEMENT_STARTING_YPOS = 0.75f;
	private static float	ELEMENT_X_SPACING = 0.25f;
	private static float	ELEMENT_Y_SPACING = 0.1f;
	/// <summary>
	/// Size passed to SetPixelDimensions, in pixels rather than the relative units used for
	/// positions.
	/// </summary>
	private static float	ELEMENT_WIDTH 	= 256.0f;
	private static float	ELEMENT_HEIGHT	= 64.0f;
	/// <summary>
	/// Font size for every button label and category heading.
	/// </summary>
	private static float	LABEL_SIZE		= 32.0f;
	
	/// <summary>
	/// Instance made by CreateInstance and returned by GetInstance.
	/// </summary>
	private static TweakerPanel _instance;
	
	/// <summary>
	/// Runs inside AddComponent during CreateInstance, so Init completes before _instance is
	/// assigned. DontDestroyOnLoad keeps the panel and every button parented under it through scene
	/// loads, including the ones ReloadBundles starts.
	/// </summary>
	public void Awake() {
		DontDestroyOnLoad(this.gameObject);
		Init();
	}
	
	/// <summary>
	/// Makes a panel only when none exists. Unity's overloaded bool conversion also treats a
	/// destroyed instance as missing, so a fresh one is created in that case.
	/// </summary>
	public static void CreateInstance()
	{
		if (!_instance) {
			GameObject container = new GameObject("TweakerPanel");
			_instance = container.AddComponent<TweakerPanel>();
		}
	}
	
	/// <summary>
	/// Returns null until CreateInstance has run.
	/// </summary>
	public static TweakerPanel GetInstance() {
		return _instance;
	}
	
	/// <summary>
	/// The dictionaries and _container must exist before the first AddButton call, because
	/// AddButton reads the dictionaries and parents category containers under _container.
	/// </summary>
	public void Init() {
		
		_callbacks = new Dictionary<string, TweakerHandler>();
		_categories = new Dictionary<string, UIContainer>();
		_categoryButtons = new Dictionary<string,int>();
		_categoryColumns = new Dictionary<string,int>();
		
		_numButtons = 0;
		_container = UIContainer.CreateContainer();
		_color = Color.white;
		_buttonsEnabled = false;
		_lightsEnabled = true;
		_particlesEnabled = true;
		_hudEnabled = true;
		_barrelsEnabled = true;
		_collectiblesEnabled = true;
		_eyesEnabled = true;
		_dartsEnabled = true;
		_fireEnabled = true;
		_playerEnabled = true;
		_interactablesEnabled = true;
		_interactableRenderersEnabled = true;
		_floorsEnabled = true;
		_enemiesEnabled = true;
		_justFloorsEnabled = true;
		_wallsEnabled = true;
		_explodersEnabled = true;
		_pillarsEnabled = true;
		_wallSpawnersEnabled = true;
		
		// The two "None" buttons are shown here and live outside _container, so the Hide at the
		// end of Init leaves them as the only visible controls.
		AddButton("None", "Show", ToggleTweaker).Show();
		AddButton("None", "FPS Info", FPSInfo).Show();
		
		AddButton("Disable", "Disable Enemies", ToggleEnemies);
		AddButton("Disable", "Disable Collectibles", ToggleCollectibles);
		AddButton("Disable", "Disable Evil Eyes", ToggleEvilEyes);
		AddButton("Disable", "Disable Fire Pits", ToggleFirePits);
		AddButton("Disable", "Memory Sizes", SizesInfo);
		
		AddButton("Disable 2", "Disable Interactables", ToggleInteractables);
		AddButton("Disable 2", "Disable Walls and Floors", ToggleFloors);
		AddButton("Disable 2", "Disable Lights", ToggleLights);
		AddButton("Disable 2", "Disable Particles", ToggleParticles);
		
		AddButton("Disable 2", "Disable UI Camera", ToggleUICamera);
		AddButton("Disable 2", "Disable Main Camera", ToggleMainCamera);
		AddButton("Disable 2", "Disable Clear Camera", ToggleClearCamera);
		AddButton("Disable 2", "Toggle HUD", ToggleHud);
		
		AddButton("Useful", "+ Quality", IncreaseQuality);
		AddButton("Useful", "- Quality", DecreaseQuality);
		AddButton("Useful", "Objects", ObjectsInfo);
		
		// Kept in a variable so its text can be replaced below according to the current fog
		// multiplier.
		ButtonUIElement fogButton = AddButton("Useful", "Fog ", ToggleFogSizes);
		AddButton("Useful", "Disable Low Res", ToggleLowRes);
		AddButton("Useful", "Reload Bundles", ReloadBundles);
		AddButton("Useful", "Disable Scene Bundles", ToggleSceneBundles);
		AddButton("Useful", "Disable Tutorials", ToggleTutorials);
		
		AddButton("Walls and Floors", "Toggle floor", ToggleJustFloors);
		AddButton("Walls and Floors", "Toggle walls", ToggleWalls);
		AddButton("Walls and Floors", "Toggle pillars", ToggleOddPillars);
		AddButton("Walls and Floors", "Toggle spawners", ToggleWallSpawners);
		AddButton("Walls and Floors", "Toggle Exploders", ToggleExploders);
		
		// Configure fog button text
		if (FogOfWarFast.FOG_MULTIPLIER == 1.0f)
		{
			// Uses the same pairing as ToggleFogSizes: a multiplier of exactly 1.0 shows "Set fog
			// to 256", and any other value shows "Set fog to 512".
			fogButton.SetLabel("Set fog to 256", "GRF", LABEL_SIZE, _color);
		}
		else
		{
			fogButton.SetLabel("Set fog to 512", "GRF", LABEL_SIZE, _color);
		}
		
		// Parenting under this object puts the whole button tree under the persistent GameObject.
		// Hiding it leaves only the "None" row on screen until "Show" is pressed.
		_container.transform.parent = transform;
		_container.Hide();
	}
	
	/// <summary>
	/// Creates a half-transparent button, registers the handler under its label, and builds the
	/// category container (with a heading, except for "None") on first use. It then places the
	/// button in its category's column or, for "None", in the top row. When the label is already
	/// registered it returns null and registers nothing.
	/// </summary>
	public ButtonUIElement AddButton(string category, string label, TweakerHandler callback) {
		
		ButtonUIElement button = ButtonUIElement.CreateButton("UITextures/DebugGrey", "UITextures/DebugBlack", null);
		button.SetTransparency(0.5f);
		
		// Ensure it's a valid button
		if (_callbacks.ContainsKey(label)) {
			Debug.LogWarning("Callback already contains button: " + label);
			return null;
		}
		else {
			_callbacks.Add(label, callback);
		}
		
		// Check for and insert new category
		if (!_categories.ContainsKey(category)) {
			
			// Create new category container
			UIContainer newcontainer = UIContainer.CreateContainer();
			// Computed before the category is added to _categories, which is where the minus one
			// comes from; see _categoryColumns for the resulting indices.
			_categoryColumns[category] = _categories.Count - 1;
			
			// "None" categories get placed manually
			if (category.Equals("None")) {
				// The "None" container hangs directly off this object, so ToggleTweaker never
				// hides it, and no heading is created for it.
				newcontainer.transform.parent = transform;
			} else {
				newcontainer.transform.parent = _container.transform;
				
				// Configure label for category
				UITextElement categoryLabel = UITextElement.CreateText(category, "GRF", LABEL_SIZE, 22);
				// The heading uses the same column formula as the buttons and sits one spacing
				// above the first row. For "Disable 2" (column 1) that is (0.35, 0.85).
				categoryLabel.SetRelativeScreenPosition(new Vector2(
					ELEMENT_STARTING_XPOS + (_categoryColumns[category]) * ELEMENT_X_SPACING,
					ELEMENT_STARTING_YPOS + ELEMENT_Y_SPACING), 
					0.0002f);
				categoryLabel.transform.parent = _container.transform;
			}
			
			// A new category starts with zero buttons, so its first button takes row 0.
			_categoryButtons[category] = 0;
			_categories.Add(category, newcontainer);
		}
		
		// Insert into category
		_numButtons++;
		UIContainer container = _categories[category];
		// Row and column are read before the count is incremented, so the first button is row 0
		// and each later one goes one row lower.
		int buttonPos = _categoryButtons[category];
		int categoryPos = _categoryColumns[category];
		_categoryButtons[category]++;
		
		// None comes at the top
		if (category.Equals("None")) {
			// "None" buttons ignore the column and spread horizontally by their index, stepping
			// right by ELEMENT_X_SPACING.
			button.SetRelativeScreenPosition(new Vector2(
				CONTROL_ELEMENT_START_X + buttonPos * ELEMENT_X_SPACING,
				CONTROL_ELEMENT_START_Y), 
				0.0001f);
		}
		// Other sections on their own
		else {
			// Rows grow downward. The eighth button in "Disable 2" or "Useful" (row 7) lands at y
			// 0.05.
			button.SetRelativeScreenPosition(new Vector2(
				ELEMENT_STARTING_XPOS + (categoryPos) * ELEMENT_X_SPACING,
				ELEMENT_STARTING_YPOS - ELEMENT_Y_SPACING * buttonPos), 
				0.0001f);
		}
		
		button.SetPixelDimensions(ELEMENT_WIDTH, ELEMENT_HEIGHT);
		button.AddListener(this);
		button.SetLabel(label, "GRF", LABEL_SIZE, _color);
		// The original label travels with each click, so later SetLabel calls that change the
		// visible text do not change which handler HandleUIEvent picks.
		button.SetDataToPassAlong(label);
		// The button follows its category container's visibility; every container except "None"
		// sits under _container.
		button.transform.parent = container.transform;
		
		return button;
	}
	
	/// <summary>
	/// The event's payload is cast to string and looked up in _callbacks, and the source button is
	/// handed to the handler so it can relabel itself. Unknown labels and other event types are
	/// ignored, and true is returned in every case.
	/// </summary>
	public bool HandleUIEvent(UIEvent e) {
		
		UIEventType type = e.GetEventType();
		
		switch (type) {
			case UIEventType.ButtonClicked:
				// Need string
				string str = (string)e.GetObject();
				
				// Check all callbacks and see if one matches
				if (_callbacks.ContainsKey(str)) {
					_callbacks[str](((ButtonUIElement)e.GetSource()));
				}
				break;
			default:
				break;
		}
		
		return true;
	}
	
	// Toggles the character controllers
	private void ToggleCharacterControllers(ButtonUIElement button) {
		
		// The one new value is applied to every CharacterController found, whatever its previous
		// state.
		_charControllersEnabled = !_charControllersEnabled;
		
		Object[] controllers = FindObjectsOfType(typeof(CharacterController));
		
		foreach (Object o in controllers) {
			CharacterController c = (CharacterController)o;
			c.enabled = _charControllersEnabled;
		}
	}
	
	// Switches the interactables to the mobile diffuse shader
	private void SwitchShaders(ButtonUIElement button) {
		// Does nothing unless a MazeRoomManager exists. Reading r.material gives each renderer its
		// own material instance, so the shader change does not alter the shared material asset.
		if (MazeRoomManager.Exists()) {
			
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				InteractableObject[] inter = room.GetInteractables();
				
				foreach (InteractableObject i in inter) {
					
					MeshRenderer[] renders = i.GetComponentsInChildren<MeshRenderer>();
					
					foreach (MeshRenderer r in renders) {
						r.material.shader = Shader.Find("Mobile/Diffuse");
					}
				}
			}
		}
	}
	
	// Prints all the renderers
	private void PrintRenderers(ButtonUIElement button) {
		
		Object[] renders = FindObjectsOfType(typeof(MeshRenderer));
		
		// Only logs the count; no renderer is changed.
		Debug.Log("There are " + renders.Length + " renderers");
	}
	
	// Prints all the materials in the scene
	private void PrintMaterials(ButtonUIElement button) {
		Object[] materials = FindObjectsOfType(typeof(Material));
		
		Debug.Log("There are " + materials.Length + " materials");
	}
	
	// Toggles the hud
	private void ToggleHud(ButtonUIElement button) {
		
		// Toggle player and item hud
		if (PlayerPanel.Exists()) {
			// _hudEnabled is read before it is flipped at the end: while it is true the panels are
			// hidden, and while it is false they are shown. The flag flips even when none of the
			// three panels exists.
			if (_hudEnabled)
				PlayerPanel.GetInstance().Hide();
			else
				PlayerPanel.GetInstance().Show();
		}
		
		if (ResourcePanel.Exists()) {
			if (_hudEnabled)
				ResourcePanel.GetInstance().Hide();
			else
				ResourcePanel.GetInstance().Show();
		}
		
		if (MazePanel.Exists()) {
			if (_hudEnabled) {
				MazePanel.GetInstance().Hide();
			} else {
				MazePanel.GetInstance().Show();
			}
		}
		
		_hudEnabled = !_hudEnabled;
	}
	
	// Changes the quality level
	private void IncreaseQuality(ButtonUIElement button) {
		// Steps through the project's quality levels and logs the resulting level index as a
		// warning.
		QualitySettings.IncreaseLevel();
		Debug.LogWarning("Quality level at: " + QualitySettings.GetQualityLevel());
	}
	
	// Changes the quality level
	private void DecreaseQuality(ButtonUIElement button) {
		QualitySettings.DecreaseLevel();
		Debug.LogWarning("Quality level at: " + QualitySettings.GetQualityLevel());
	}
	
	// Toggles the debug buttons
	private void ToggleTweaker(ButtonUIElement button) {
		
		// Shows or hides every category at once through _container and sets this button's text to
		// the action the next press will take.
		_buttonsEnabled = !_buttonsEnabled;
		
		if (_buttonsEnabled) {
			_container.Show();
			button.SetLabel("Hide", "GRF", LABEL_SIZE, _color);
		}
		else {
			_container.Hide();
			button.SetLabel("Show", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Sets fps panel
	private void FPSInfo(ButtonUIElement button) {
		// Toggles presence: destroys the existing AllocationStats instance, or creates one if none
		// exists. ObjectsInfo and SizesInfo do the same for their own classes.
		if (AllocationStats.Exists()) {
			AllocationStats.DestroyInstance();
		} else {
			AllocationStats.CreateInstance();
		}
	}
	
	private void ObjectsInfo(ButtonUIElement button) {
		if (DetectLeaks.Exists()) {
			DetectLeaks.DestroyInstance();
		} else {
			DetectLeaks.CreateInstance();
		}
	}
	
	private void SizesInfo(ButtonUIElement button) {
		if (DetectMemoryAssetSizes.Exists()) {
			DetectMemoryAssetSizes.DestroyInstance();
		} else {
			DetectMemoryAssetSizes.CreateInstance();
		}
	}
	
	// Toggles the player
	private void TogglePlayer(ButtonUIElement button) {
		// Only renderers are switched, so the player keeps running while invisible. When no
		// GameManager exists, neither the flag nor the label changes.
		if (GameManager.Exists()) {
			_playerEnabled = !_playerEnabled;
			
			Renderer[] renderers = GameManager.GetCurrentPlayer().gameObject.GetComponentsInChildren<Renderer>();
			
			foreach (Renderer r in renderers) {
				r.enabled = _playerEnabled;
			}
			if (_playerEnabled)
				button.SetLabel("Disable Player", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Player", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the enemies
	private void ToggleEnemies(ButtonUIElement button) {
		// Each room supplies three enemy lists, and SetActiveRecursively switches each enemy's
		// whole hierarchy. Without a MazeRoomManager, neither the flag nor the label changes.
		if (MazeRoomManager.Exists()) {
			_enemiesEnabled = !_enemiesEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				CharacterCombatController[] enemies = room.GetEnemies();
				
				foreach (CharacterCombatController enemy in enemies) {
					enemy.gameObject.SetActiveRecursively(_enemiesEnabled);
				}
				
				SwarmCombatController[] swarms = room.GetSwarms();
				
				foreach (SwarmCombatController enemy in swarms) {
					enemy.gameObject.SetActiveRecursively(_enemiesEnabled);
				}
				
				BossCombatController[] bosses = room.GetBosses();
				foreach (BossCombatController enemy in bosses) {
					enemy.gameObject.SetActiveRecursively(_enemiesEnabled);
				}
			}
			
			if (_enemiesEnabled)
				button.SetLabel("Disable Enemies", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Enemies", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the barrels
	private void ToggleBarrels(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			// Breakables and treasure chests share this one flag and button.
			_barrelsEnabled = !_barrelsEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				BreakableObject[] breakables = room.GetBreakables();
				
				foreach (BreakableObject barrel in breakables) {
					barrel.gameObject.SetActiveRecursively(_barrelsEnabled);
				}
				
				TreasureChest[] chests = room.GetChests();
				
				foreach (TreasureChest chest in chests) {
					chest.gameObject.SetActiveRecursively(_barrelsEnabled);
				}
			}
			
			if (_barrelsEnabled)
				button.SetLabel("Disable Barrels", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Barrels", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the collectibles
	private void ToggleCollectibles(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_collectiblesEnabled = !_collectiblesEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				Collectible[] collectibles = room.GetCollectibles();
				
				foreach (Collectible c in collectibles) {
					c.gameObject.SetActiveRecursively(_collectiblesEnabled);
				}
			}
			
			if (_collectiblesEnabled)
				button.SetLabel("Disable Collectibles", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Collectibles", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the moving walls
	private void ToggleMovingWalls(ButtonUIElement button) {
		if (!MazeRoomManager.Exists())
			return;
		
		_movingWallsEnabled = !_movingWallsEnabled;
		// Searches the whole scene instead of the room lists and switches each MovingWall's parent
		// object, so every wall found needs a parent transform. The MazeRoomManager check only
		// gates the call.
		Object[] movingwalls = GameObject.FindObjectsOfType(typeof(MovingWall));
		
		foreach (Object o in movingwalls) {
			MovingWall moving = (MovingWall)o;
			moving.transform.parent.gameObject.active = _movingWallsEnabled;
		}
		
		if (_movingWallsEnabled)
			button.SetLabel("Disable Moving Walls", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Moving Walls", "GRF", LABEL_SIZE, _color);
	}
	
	// Toggles the wall darts
	private void ToggleWallDarts(ButtonUIElement button) {
		if (!MazeRoomManager.Exists())
			return;
		
		_dartsEnabled = !_dartsEnabled;
		// Scene-wide search for DartSpawner components; each spawner's hierarchy is switched to
		// the new flag value.
		Object[] dartSpawners = GameObject.FindObjectsOfType(typeof(DartSpawner));
		
		foreach (Object o in dartSpawners) {
			DartSpawner spawner = (DartSpawner)o;
			spawner.gameObject.SetActiveRecursively(_dartsEnabled);
		}
		
		if (_dartsEnabled)
			button.SetLabel("Disable Darts", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Darts", "GRF", LABEL_SIZE, _color);
	}
	
	// Toggles the evil eyes
	private void ToggleEvilEyes(ButtonUIElement button) {
		if (!MazeRoomManager.Exists())
			return;
		
		_eyesEnabled = !_eyesEnabled;
		// Scene-wide search for EvilEye components, with each eye's hierarchy switched to the new
		// flag value.
		Object[] eyes = GameObject.FindObjectsOfType(typeof(EvilEye));
		
		foreach (Object o in eyes) {
			EvilEye eye = (EvilEye)o;
			eye.gameObject.SetActiveRecursively(_eyesEnabled);
		}
		
		if (_eyesEnabled)
			button.SetLabel("Disable Evil Eyes", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Evil Eyes", "GRF", LABEL_SIZE, _color);
	}
	
	// Toggles the fire pits
	private void ToggleFirePits(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_fireEnabled = !_fireEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				// Only the fire pits listed by each room are switched.
				FirePit[] fires = room.GetFirePits();
				
				foreach (FirePit fire in fires) {
					fire.gameObject.SetActiveRecursively(_fireEnabled);
				}
			}
			
			if (_fireEnabled)
				button.SetLabel("Disable Fire Pits", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Fire Pits", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the interactables
	private void ToggleInteractables(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_interactablesEnabled = !_interactablesEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				InteractableObject[] interactables = room.GetInteractables();
				
				foreach (InteractableObject obj in interactables) {
					// Deactivates each interactable's whole hierarchy, unlike
					// ToggleInteractableRenderers, which only hides it.
					obj.gameObject.SetActiveRecursively(_interactablesEnabled);
				}
			}
			
			if (_interactablesEnabled)
				button.SetLabel("Disable Interactables", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Interactables", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the renderers of the interactables
	private void ToggleInteractableRenderers(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_interactableRenderersEnabled = !_interactableRenderersEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				InteractableObject[] interactables = room.GetInteractables();
				
				foreach (InteractableObject obj in interactables) {
					// Only Renderer components change, so interactables keep their scripts and
					// colliders active while unseen.
					Renderer[] renderers = obj.gameObject.GetComponentsInChildren<Renderer>();
					
					foreach (Renderer r in renderers) {
						r.enabled = _interactableRenderersEnabled;
					}
				}
			}
			
			if (_interactableRenderersEnabled)
				button.SetLabel("Disable Interact Render", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Interact Render", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggles the floors and walls
	private void ToggleFloors(ButtonUIElement button) {
		// Switches every structural part of each room with one flag. A missing floor or wall
		// container is skipped, while exploding walls, odd pillars and wall spawners are switched
		// from the arrays the room returns.
		if (MazeRoomManager.Exists()) {
			_floorsEnabled = !_floorsEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				GameObject floor = room.GetFloor();
				if (floor != null) {
					floor.SetActiveRecursively(_floorsEnabled);
				}
				
				Transform walls = room.GetWallContainer();
				if (walls != null) {
					walls.gameObject.SetActiveRecursively(_floorsEnabled);
				}
				
				GameObject[] explodingWalls = room.GetExplodingWalls();
				foreach(GameObject g in explodingWalls) {
					g.SetActiveRecursively(_floorsEnabled);
				}
				
				GameObject[] oddPillars = room.GetOddPillars();
				foreach(GameObject g in oddPillars) {
					g.SetActiveRecursively(_floorsEnabled);
				}
				
				SpawnerDoor[] spawners = room.GetWallSpawners();
				foreach (SpawnerDoor door in spawners) {
					door.gameObject.SetActiveRecursively(_floorsEnabled);
				}
			}
			
			if (_floorsEnabled)
				button.SetLabel("Disable Floors and Walls", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Floors and Walls", "GRF", LABEL_SIZE, _color);
		}
	}
	
	private void ToggleJustFloors(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			// Only each room's floor object is switched; a null floor is skipped.
			_justFloorsEnabled = !_justFloorsEnabled;MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				GameObject floor = room.GetFloor();
				if (floor != null) {
					floor.SetActiveRecursively(_justFloorsEnabled); 
				}
			}
			
			if (_justFloorsEnabled)
				button.SetLabel("Disable Floors", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Floors", "GRF", LABEL_SIZE, _color);
		}
	}
	
	private void ToggleWalls(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_wallsEnabled = !_wallsEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				// Only the wall container is switched; a room without one is skipped.
				Transform walls = room.GetWallContainer();
				if (walls != null) {
					walls.gameObject.SetActiveRecursively(_wallsEnabled);
				}
			}
			
			if (_wallsEnabled)
				button.SetLabel("Disable Walls", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Walls", "GRF", LABEL_SIZE, _color);
		}
	}
	
	private void ToggleExploders(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_explodersEnabled = !_explodersEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				GameObject[] explodingWalls = room.GetExplodingWalls();
				foreach(GameObject g in explodingWalls) {
					g.SetActiveRecursively(_explodersEnabled);
				}
			}
			
			if (_explodersEnabled)
				button.SetLabel("Disable Exploders", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Exploders", "GRF", LABEL_SIZE, _color);
		}
	}
	
	private void ToggleOddPillars(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_pillarsEnabled = !_pillarsEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				GameObject[] oddPillars = room.GetOddPillars();
				foreach(GameObject g in oddPillars) {
					g.SetActiveRecursively(_pillarsEnabled);
				}
			}
			
			if (_pillarsEnabled)
				button.SetLabel("Disable Pillars", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Pillars", "GRF", LABEL_SIZE, _color);
		}
	}
	
	private void ToggleWallSpawners(ButtonUIElement button) {
		if (MazeRoomManager.Exists()) {
			_wallSpawnersEnabled = !_wallSpawnersEnabled;
			MazeRoom[] rooms = MazeRoomManager.GetInstance().GetAllRooms();
			
			foreach (MazeRoom room in rooms) {
				SpawnerDoor[] spawners = room.GetWallSpawners();
				foreach (SpawnerDoor door in spawners) {
					door.gameObject.SetActiveRecursively(_wallSpawnersEnabled);
				}
			}
			
			if (_wallSpawnersEnabled)
				button.SetLabel("Disable Wall Spawners", "GRF", LABEL_SIZE, _color);
			else
				button.SetLabel("Enable Wall Spawners", "GRF", LABEL_SIZE, _color);
		}
	}
	
	// Toggle the lights
	private void ToggleLights(ButtonUIElement button) {
		
		_lightsEnabled = !_lightsEnabled;
		
		// Disables the Light components themselves, so their GameObjects stay active.
		Object[] lights = FindObjectsOfType(typeof(Light));
		
		foreach (Object o in lights) {
			Light l = (Light)o;
			l.enabled = _lightsEnabled;
		}
		
		if (_lightsEnabled)
			button.SetLabel("Disable Lights", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Lights", "GRF", LABEL_SIZE, _color);
	}
	
	private void ToggleParticles(ButtonUIElement button) {
		_particlesEnabled = !_particlesEnabled;
		
		// Switches the legacy emitters and the legacy renderers together with the same flag.
		Object[] emitters = FindObjectsOfType(typeof(ParticleEmitter));
		
		foreach (Object o in emitters) {
			ParticleEmitter e = (ParticleEmitter)o;
			e.enabled = _particlesEnabled;
		}
		
		Object[] particles = FindObjectsOfType(typeof(ParticleRenderer));
		
		foreach (Object o in particles) {
			ParticleRenderer p = (ParticleRenderer) o;
			p.enabled = _particlesEnabled;
		}
		
		if (_particlesEnabled)
			button.SetLabel("Disable Particles", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Particles", "GRF", LABEL_SIZE, _color);
	}
	
	// Toggles the UI Camera
	private void ToggleUICamera(ButtonUIElement button) {
		// The label comes from the camera's actual enabled state after the flip, not from a stored
		// flag. A warning is logged when the object or its Camera is not found.
		GameObject uicam = GameObject.Find("UICamera");
		
		if (uicam != null) {
			Camera c = uicam.GetComponent<Camera>();
			if (c != null) {
				c.enabled = !c.enabled;
				if (c.enabled)
					button.SetLabel("Disable UI Camera", "GRF", LABEL_SIZE, _color);
				else
					button.SetLabel("Enable UI Camera", "GRF", LABEL_SIZE, _color);
				return;
			}
		}
		
		Debug.LogWarning("Couldn't find UI Camera to toggle");
	}
	
	// Toggles the main camera
	private void ToggleMainCamera(ButtonUIElement button) {
		// Flips every camera except the ones named "UICamera" and "ClearCamera", each one
		// independently. Cameras that started in different states stay out of step, and the label
		// follows the last camera flipped.
		Object[] cameras = GameObject.FindSceneObjectsOfType(typeof(Camera));
		
		// If camera is valid
		bool valid = false;
		// Holds the enabled state of the last camera flipped, which the label below uses.
		bool _camEnabled = false;
		
		foreach (Object o in cameras) {
			Camera c = (Camera)o;
			
			if (c.gameObject.name.Equals("UICamera") || c.gameObject.name.Equals("ClearCamera")) {
				continue;
			}
			
			c.enabled = !c.enabled;
			_camEnabled = c.enabled;
			Debug.Log("Toggled: " + c.gameObject.name);
			valid = true;
		}
		
		if (!valid) {
			Debug.LogWarning("Couldn't find any Cameras to toggle");
		} else {
			if (_camEnabled) {
				button.SetLabel("Disable Main Cameras", "GRF", LABEL_SIZE, _color);
			} else {
				button.SetLabel("Enable Main Cameras", "GRF", LABEL_SIZE, _color);
			}
		}
	}
	
	// Toggles the clear camera
	private void ToggleClearCamera(ButtonUIElement button) {
		// Same pattern as ToggleUICamera: the label follows the camera's real state, and a warning
		// is logged when nothing is found.
		GameObject clearCam = GameObject.Find("ClearCamera");
		
		if (clearCam != null) {
			Camera c = clearCam.GetComponent<Camera>();
			if (c != null) {
				c.enabled = !c.enabled;
				if (c.enabled) {
					button.SetLabel("Disable Clear Camera", "GRF", LABEL_SIZE, _color);
				} else {
					button.SetLabel("Enable Clear Camera", "GRF", LABEL_SIZE, _color);
				}
				return;
			}
		}
		
		Debug.LogWarning("Couldn't find Clear Camera to toggle");
	}
	
	private void ToggleFogSizes(ButtonUIElement button) {
		
		// Two-state switch: exactly 1.0 becomes 0.5, and any other value becomes 1.0. Afterwards
		// the label reads "Set fog to 512" while the multiplier is 0.5 and "Set fog to 256" while
		// it is 1.0, matching Init.
		if (FogOfWarFast.FOG_MULTIPLIER == 1.0f)
		{
			button.SetLabel("Set fog to 512", "GRF", LABEL_SIZE, _color);
			FogOfWarFast.FOG_MULTIPLIER = 0.5f;
		}
		else
		{
			button.SetLabel("Set fog to 256", "GRF", LABEL_SIZE, _color);
			FogOfWarFast.FOG_MULTIPLIER = 1.0f;
		}
		Debug.Log("Fog sizes set to " + FogOfWarFast.FOG_MULTIPLIER);
	}
	
	// Toggles low res for assets
	private void ToggleLowRes(ButtonUIElement button) {
		// Flips a static AssetLoader setting and sets the label to the action the next press will
		// take.
		AssetLoader.LOW_RES_ALLOWED = !AssetLoader.LOW_RES_ALLOWED;
		if (AssetLoader.LOW_RES_ALLOWED)
			button.SetLabel("Disable Low Res", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Low Res", "GRF", LABEL_SIZE, _color);
	}
	
	private void ReloadBundles(ButtonUIElement button) {
		// Forces the loader to reload, then requests "EmptyScene" followed by "AssetLoadingScene".
		// The panel survives these loads through DontDestroyOnLoad.
		AssetLoader.GetInstance().ForceReload();
		Application.LoadLevel("EmptyScene");
		Application.LoadLevel("AssetLoadingScene");
	}
	
	// Toggles the loading of bundles for scenes
	private void ToggleSceneBundles(ButtonUIElement button) {
		// Flips a static AssetLoader setting; the label names the action the next press will take.
		AssetLoader.USE_BUNDLES_FOR_SCENES = !AssetLoader.USE_BUNDLES_FOR_SCENES;
		if (AssetLoader.USE_BUNDLES_FOR_SCENES)
			button.SetLabel("Disable Scene Bundles", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Scene Bundles", "GRF", LABEL_SIZE, _color);
	}
	
	// Toggles tutorials
	private void ToggleTutorials(ButtonUIElement button) {
		// Flips a static TutorialSystem setting; the label names the action the next press will
		// take.
		TutorialSystem.TUTORIALS_ENABLED = !TutorialSystem.TUTORIALS_ENABLED;
		if (TutorialSystem.TUTORIALS_ENABLED)
			button.SetLabel("Disable Tutorials", "GRF", LABEL_SIZE, _color);
		else
			button.SetLabel("Enable Tutorials", "GRF", LABEL_SIZE, _color);
	}
}
