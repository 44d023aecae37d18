/*
 * Shows a cheat entry panel with up, down, left, right and clear buttons. Each direction press
 * appends one letter (u, d, l or r) to a running code, while clear or hiding the panel empties it.
 * When the code reaches four letters, EnableCheat looks it up, applies the matching effect to the
 * current player, the region map or the loaded maze, and reports the result in the info text; the
 * code is then reset. GetInstance creates a single instance on first use and keeps it across scene
 * loads. The close button destroys the panel and turns cheat checking back on in the home panel's
 * controller.
 */
using UnityEngine;

[AddComponentMenu("UI/Cheat Console")]
public class CheatConsole : UIContainer, IUIHandler {
	public float _timeToEnable;
	
	/// <summary>
	/// Holds the letters entered so far. It never stays at four letters, because reaching four runs
	/// EnableCheat and a reset.
	/// </summary>
	private string _currentCode; //Type of code is "uuuu"
	/// <summary>
	/// The feedback line. It is cleared on every non-close button press and set by EnableCheat.
	/// </summary>
	private UITextElement _info;
	private ButtonUIElement _returnButton;
	
	private static CheatConsole _instance;
	/// <summary>
	/// Instantiates and initializes the prefab while _instance is null. Later calls return that
	/// same instance.
	/// </summary>
	public static CheatConsole GetInstance()
	{
		if (_instance == null)
		{
			GameObject consoleObject = (GameObject)Instantiate(AssetLoader.Load("UI/CheatConsole", typeof(GameObject)));
			
			_instance = consoleObject.GetComponent<CheatConsole>();
			
			_instance.Initialize();
		}
		
		return _instance;
	}
	
	public void Init()
	{
	}
	
	protected override void InitializeElement()
	{
		_currentCode = string.Empty;
		UITextElement header = UITextElement.CreateText("Cheat Console", "GRF", 64);
		header.SetColor(Color.black);
		header.SetRelativeScreenPosition(new Vector2(0.28f, 0.75f), 2f);
		
		_info = UITextElement.CreateText(string.Empty, "GRF", 32);
		_info.SetColor(Color.black);
		_info.SetRelativeScreenPosition(new Vector2(0.75f, 0.25f), 2f);
		
		UI3DIcon backgroundIcon = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/LandmarkPanelBackground");
		backgroundIcon.SetToFullScreen(4f, true);
		
		_returnButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button", "UITextures/LandmarkPanel/X_button_down");
		_returnButton.AddListener(this);
		_returnButton.SetPixelDimensions(128,128);
		_returnButton.SetRelativeScreenPosition(new Vector2(0.85f, 0.85f), 2);
		
		ButtonUIElement upButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down");
		// The passed data is the letter appended to the code. The clear button passes an empty
		// string, which HandleUIEvent treats as a reset.
		upButton.SetDataToPassAlong("u");
		ButtonUIElement downButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down");
		downButton.SetDataToPassAlong("d");
		ButtonUIElement leftButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down");
		leftButton.SetDataToPassAlong("l");
		ButtonUIElement rightButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down");
		rightButton.SetDataToPassAlong("r");
		ButtonUIElement clearButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down");
		clearButton.SetDataToPassAlong(string.Empty);
		
		UITextElement clearText = UITextElement.CreateText("Clear", "GRF", 64);
		clearText.SetColor(Color.black);
		
		upButton.SetPixelDimensions(256,128);
		downButton.SetPixelDimensions(256, 128);
		leftButton.SetPixelDimensions(256, 128);
		rightButton.SetPixelDimensions(256, 128);
		clearButton.SetPixelDimensions(256,128);
		
		upButton.SetRelativeScreenPosition(new Vector2(.5f, .75f), 3);
		downButton.SetRelativeScreenPosition(new Vector2(.5f, .27f), 3);
		leftButton.SetRelativeScreenPosition(new Vector2(.3f, .5f), 3);
		rightButton.SetRelativeScreenPosition(new Vector2(.7f, .5f), 3);
		clearButton.SetRelativeScreenPosition(new Vector2(.5f, .5f), 3);
		// The Clear label sits on the clear button's centre.
		clearText.SetRelativeScreenPosition(new Vector2(.5f, .5f), 2);
		
		upButton.gameObject.transform.parent = this.transform;
		downButton.gameObject.transform.parent = this.transform;
		leftButton.gameObject.transform.parent = this.transform;
		rightButton.gameObject.transform.parent = this.transform;
		backgroundIcon.gameObject.transform.parent = this.transform;
		header.gameObject.transform.parent = this.transform;
		_info.gameObject.transform.parent = this.transform;
		_returnButton.gameObject.transform.parent = this.transform;
		clearButton.gameObject.transform.parent = this.transform;
		clearText.gameObject.transform.parent = this.transform;
		
		upButton.AddListener(this);
		downButton.AddListener(this);
		leftButton.AddListener(this);
		rightButton.AddListener(this);
		clearButton.AddListener(this);
		
		CalculateContainerSettings();
	}
	
	public bool HandleUIEvent(UIEvent e)
	{
		if (e.GetEventType() == UIEventType.ButtonClicked)
		{
			// Closing destroys the console and re-enables cheat detection on the home panel.
			if (e.GetSource() == _returnButton)
			{
				DestroyElement();
				HomePanel.GetInstance()._cheatController.SetCheckForCheats(true);
				return true;
			}
			
			// Any other click is a direction or clear press. For example, pressing u, d, l and r
			// in turn builds "udlr", and the fourth press runs EnableCheat and then empties the
			// code, whether or not the code was valid.
			_info.SetText(string.Empty);
			string direction = (string)e.GetObject();
			if (direction.Equals(string.Empty))
			{
				ResetCode();
			}
			else
			{
				_currentCode += direction;
			}
			
			if (_currentCode.Length == 4)
			{
				EnableCheat(_currentCode);
				
				ResetCode();
			}
		}
		
		return false;
	}
	
	protected override void DoHide()
	{
		// Hiding the panel discards any partial code, so the next entry starts fresh.
		ResetCode();
	}
	
	/// <summary>
	/// Matches the four-letter code against a fixed set and applies its effect. Recognised codes
	/// return true even when their effect cannot run in the current scene, and say so in the info
	/// text instead. Unrecognised codes return false.
	/// </summary>
	public bool EnableCheat(string codeEntered)
	{
		if (codeEntered.Equals("uuuu"))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			player.IncrementItem(ItemType.Gold, 1000);
			_info.SetText("1000 Gold Cheat!");
			return true;
		}
		else if (codeEntered.Equals("dddd"))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			player.IncrementItem(ItemType.Potion, 10);
			_info.SetText("10 Potion Cheat!");
			return true;
		}
		else if (codeEntered.Equals("drdd"))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			player.IncrementItem(ItemType.Upgrade, 10);
			_info.SetText("10 Upgrades Cheat!");
			return true;
		}
		else if (codeEntered.Equals("llll"))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			player.AddExperiencePoints(100, false);
			_info.SetText("100 XP Cheat!");
			return true;
		}
		else if (codeEntered.Equals("rrrr"))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			player.SetHealth(100);
			_info.SetText("Full Health Cheat!");
			return true;
		}
		else if (codeEntered.Equals("udlr"))
		{
			// Codes that act on levels need the region map. When MapSystem.GetInstance returns
			// null, only a message is shown.
			MapSystem map = MapSystem.GetInstance();
			if (map == null)
			{
				_info.SetText("Not in Region Map");
			}
			else
			{
				// Marks every level of every landmark as played, sets the four region unlock
				// preferences, and only then asks the region to recheck its paths, so the recheck
				// sees the new state.
				Region region = map.GetRegion();
				foreach (Landmark landmark in region.GetLandmarks())
					foreach (MazeLevel maze in landmark.GetLevels())
						maze._hasBeenPlayed = true;
				
				StatsTracker.GetInstance().getAllPlatinumStars();
				
				
				
				_info.SetText("Unlocked all levels!");
				PlayerPrefs.SetInt("Egypt_unlocked",1);
				PlayerPrefs.SetInt("Europe_unlocked",1);
				PlayerPrefs.SetInt("Mayan_unlocked",1);
				PlayerPrefs.SetInt("Asia_unlocked",1);
				
				region.CheckForUnlockablePaths();
			}
			
			return true;
		}
		else if (codeEntered.Equals("udll"))
		{
			MapSystem map = MapSystem.GetInstance();
			if (map == null)
			{
				_info.SetText("Not in Region Map");
			}
			else
			{
				Region region = map.GetRegion();
				foreach (Landmark landmark in region.GetLandmarks())
				{
					foreach (MazeLevel maze in landmark.GetLevels())
					{
						// Only the first level with this name is changed, and the method returns
						// right away. The not-found message is reached only when no landmark has
						// such a level.
						if (maze._mazeName == "TJ's Funhouse")
						{
							maze._orderNumber = 100;
							_info.SetText("Unlocked TJ's Funhouse!");
							return true;
						}
					}
				}
				
				_info.SetText("TJ's Funhouse not found.");
			}
			return true;
			
		}
		else if (codeEntered.Equals("urdl"))
		{
			PlayerData player = GameManager.GetCurrentPlayer();
			
			// Works as a toggle decided by the removal's result. A result of zero or less means no
			// god-mode ability was removed, so one is added; otherwise the removal itself has
			// turned it off.
			if (player.RemovePassiveAbilities(PassiveAbilityType.GodModeCheat) <= 0)
			{
				//God-Mode Cheat (immune to losing)
				PassiveAbility godCheat = new PassiveAbility();
				godCheat._abilityType = PassiveAbilityType.GodModeCheat;
				player.AddPassiveAbility(godCheat);
				_info.SetText("God mode enabled!");
			}
			else
			{
				_info.SetText("God mode disabled!");
			}
			
			return true;
		}
		else if (codeEntered.Equals("uldr"))//Enable player console!
		{
			// Opens the player console and hides this panel.
			PlayerConsole console = PlayerConsole.CreateInstance();
			console.Show();
			_info.SetText("Player Console");
			
			this.Hide();
			
			return true;
		}
		else if (codeEntered.Equals("ulll"))//Reduce Fog
		{
			// Both fog codes act through the FogOfWarFast under the object named LevelLoader. When
			// no such object is found, only a message is shown.
			GameObject levelLoader = GameObject.Find ("LevelLoader");
			if (levelLoader)
			{
				levelLoader.GetComponentInChildren<FogOfWarFast>().dimFog();
				_info.SetText("Low Alpha Fog");
			}
			else
			{
				_info.SetText("Only Change Fog in Maze");
			}
			
			
			
			
			return true;
		}
		else if (codeEntered.Equals("urrr"))
		{
			GameObject levelLoader = GameObject.Find ("LevelLoader");
			if (levelLoader)
			{
				levelLoader.GetComponentInChildren<FogOfWarFast>().darkFog();
				_info.SetText("High Alpha Fog");
			}
			else
			{
				_info.SetText("Only Change Fog in Maze");
			}
			// Restore Fog
			return true;
		}
		else if (codeEntered.Equals("drlr"))
		{
			// Turns on the debug and frame-rate texts under LevelLoader when it exists. The room
			// viewers below are added in either case, and rooms that already have a MazeRoomViewer
			// are skipped, so repeating the code adds none twice.
			GameObject levelLoader = GameObject.Find ("LevelLoader");
			if (levelLoader)
			{
				levelLoader.transform.FindChild("DebugInfo").GetComponent<GUIText>().enabled = true;
				levelLoader.transform.FindChild("FPS").GetComponent<GUIText>().enabled = true;
				_info.SetText("Debug Activate");
			}
			else
			{
				_info.SetText("Only Debug in Maze");
			}
			MazeRoom[] allRooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];
			if(allRooms != null)
            {
                foreach(MazeRoom room in allRooms)
                {	
					if(room.gameObject.GetComponent<MazeRoomViewer>()==null)
					{
						MazeRoomViewer viewer = room.gameObject.AddComponent<MazeRoomViewer>();
						viewer.Setup();
					}
                }
            }
			return true;
		}
		else if (codeEntered.Equals("ulul"))
		{
			//RESET GAME
			PlayerPrefs.DeleteAll();
			// This code sets no info text, so the field stays empty after the press that cleared
			// it.
			return true;
		}
		else if (codeEntered.Equals("uudd"))
		{
			//Destroy all Doors
			MazeRoom[] allRooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];
			// Triggers every toggle door in every room as if its switch were entered, and opens
			// every locked door. The message depends only on whether the room search returned an
			// array.
			if(allRooms != null)
            {
                foreach(MazeRoom room in allRooms)
                {
                    ToggleDoorListener[] thisMazeToggleDoors = room.GetToggleDoors();

                    foreach (ToggleDoorListener toggle in thisMazeToggleDoors)
                    {  
                        toggle.onSwitchEnter();
                    }
					 LockedDoor[] thisRoomsLockedDoors = room.GetLockedDoors();
					

                    foreach (LockedDoor locked in thisRoomsLockedDoors)
                    {
                        locked.openDoor();
                    }
                }
				_info.SetText("Destroyed Doors");
			} else {
				_info.SetText("No rooms found");
			}
			return true;
		}
		else if (codeEntered.Equals("dduu"))
		{
			//Destroy all Walls
			MazeRoom[] allRooms = FindSceneObjectsOfType(typeof(MazeRoom)) as MazeRoom[];
			// Only the wall colliders are disabled; the wall objects stay in the scene.
			if(allRooms != null)
            {
                foreach(MazeRoom room in allRooms)
                {		
					BoxCollider[] walls = room.GetWalls();
					foreach (BoxCollider w in walls) 
					{
						w.enabled = false;
					}
				}
				_info.SetText("Disabled walls");
			} else {
				_info.SetText("No rooms found");
			}
			return true;
		}
		// Reached only when none of the codes above matched.
		_info.SetText("Not a valid code");
		return false;
	}
	
	/// <summary>
	/// Called by HandleUIEvent for the clear button and after each four-letter attempt, and by
	/// DoHide.
	/// </summary>
	public void ResetCode()
	{
		_currentCode = string.Empty;
	}
	
	public void Awake()
	{
		// Keeps the console object alive across scene loads, so the static instance still refers
		// to a live object after a level change.
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
