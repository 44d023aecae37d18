using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// UI Manager.  Holds all UI Elements and keeps track of input, focus/defocus, which one has clicks
/// where, lets us know if 2 UIElements are overlapping, also acts as a ui element visual object pool
/// to prevent constant load and unload of texture objects
/// </summary>
[AddComponentMenu("UI/UI Manager")]
public class UIManager : MonoBehaviour {


	class UIElementLevelComparer : IComparer<UIElement> 
	{
		/// <summary>
		/// Used by our sorted insert.  We want UIElements with deeper levels to fall to the back, which
		/// in this game is represented by a higher value
		/// </summary>
		/// <returns>negative, zero or positive to identify order of elements</returns>
		/// <param name="a">First Element</param>
		/// <param name="b">Second Element</param>
		public int Compare(UIElement a, UIElement b) 
		{
			if (a.GetLevel() > b.GetLevel()) 
			{
				return 1;
			}
			
			if (a.GetLevel() < b.GetLevel()) 
			{
				return -1;
			}
				
			return 0;
		}
	}
	
	private List<UIElement> _uiElements;
	private List<UIElement> _uiElementsToAdd;
	private List<UIElement> _uiPopupElementsToAdd;
	private bool _didRemoveElementsLastFrame = false;
	private bool _mouseEventWasConsumed;
	private UIElementLevelComparer _uiSorter;
	    /// <summary>
	    /// This is the element that took the last fresh press and holds focus until another element
	    /// is pressed or it is defocused.
	    /// </summary>
	    UIElement _initialClickElement;
	    bool _mouseDownLastFrame;

	private UIFit _fit;

	private Camera _clearCamera;
	private bool _didPause = false;
	
	private List<UIElement> _popups;
	/// <summary>
	/// This is the index of the top popup layer, with -1 meaning no popups. Only elements at this
	/// level receive hits while any popup is open.
	/// </summary>
	private int _lastPopupLevel;  
	
	private bool _didAddPopupThisFrame;


	/// <summary>
	/// All relative coordinates and custom collision sizes are measured against this 1280x800
	/// layout, whose aspect is 1280/800 = 1.6.
	/// </summary>
	public static readonly float EXPECTED_WIDTH = 1280.0f; //if for some reason these aren't always uniform on a project, we'll have to change this to non-static
	public static readonly float EXPECTED_HEIGHT = 800.0f;
	public static readonly float EXPECTED_ASPECT = 1.6f;
    	    
	
	private ObjectPool _uiEventPool;
	
	private static UIManager _instance;
	public static void CreateInstance()
	{
		if(_instance == null){
			GameObject obj = (GameObject)Instantiate(AssetLoader.Load("Managers/UIManager", typeof(GameObject)));
			_instance = obj.GetComponent<UIManager>();
			_instance.Reset();
		}
	}
	
	public static UIManager GetInstance()
	{
		return _instance;	
	}

	public static bool Exists()
	{
		return _instance != null;
	}

	public void OnDestroy()
	{
		_uiElements.Clear();
		_uiElementsToAdd.Clear();
		_uiPopupElementsToAdd.Clear();
		_popups.Clear();
	}
	

	public UIFit GetCurrentFit()
	{
		return _fit;
	}


	public void SetFit()
	{

		UICamera cam = UICamera.GetInstance();
		Camera uiCamera = cam.GetComponent<Camera>();	

		// The orthographic size is restored before refitting so that repeated calls do not
		// compound the letterbox scaling.
		if(cam.GetOriginalCameraSize() != 0.0f)
			uiCamera.orthographicSize = cam.GetOriginalCameraSize();

		_fit = UIFit.LETTERBOX;
		float aspect = (float)Screen.width / (float)Screen.height;
	
		// An exact match keeps LETTERBOX, and FitCamera then scales the size by 1.6/1.6 = 1, which
		// changes nothing.
		if(aspect >= EXPECTED_ASPECT - float.Epsilon && aspect <= EXPECTED_ASPECT + float.Epsilon)
		{	
		}else{
			if(aspect > EXPECTED_ASPECT)
			{
				//if the screen is already more widescreen than our target, leave it alone
				_fit = UIFit.PILLARBOX;
			}else{
				_fit = UIFit.LETTERBOX;
			}
		}
			
		cam.SetOriginalOrthographicSize(FitCamera(uiCamera, _fit));
	}
	

	public static float FitCamera(Camera camera, UIFit fit)
	{
		switch (fit)
		{
		case UIFit.LETTERBOX:
			float curAspect = (float)Screen.width / (float)Screen.height;

			// A narrower screen enlarges the orthographic size to show the whole layout. Example:
			// a 4:3 screen gives 1.6/1.333 = 1.2, so a size of 5 becomes 6.
			float heightScale = EXPECTED_ASPECT / curAspect;
	
			float prevOrtho = camera.orthographicSize;
			camera.orthographicSize = camera.orthographicSize*heightScale;

			// The unscaled size is returned so SetFit can store it as the original.
			return prevOrtho;
		case UIFit.PILLARBOX:
			return camera.orthographicSize;
		case UIFit.FIT:
			//nothing to resize
			break;
		}

		return 0.0f;
	}
	    	
	public void Awake() 
	{
		GameObject clearCameraObj = (GameObject)Instantiate(AssetLoader.Load("Cameras/ClearCamera", typeof(GameObject)));
		clearCameraObj.name = "ClearCamera";
		_clearCamera = clearCameraObj.GetComponent<Camera>();
		DontDestroyOnLoad(_clearCamera.gameObject);
	
		_uiSorter = new UIElementLevelComparer();
		DontDestroyOnLoad(gameObject);
	}
	
	public void Reset()
	{
		_uiElements = new List<UIElement>();
		_uiElementsToAdd = new List<UIElement>();
		_uiPopupElementsToAdd = new List<UIElement>();
		_popups = new List<UIElement>();
		_lastPopupLevel = -1; 
		// Each Reset discards all tracked elements and popups, and events from the pool are reused
		// instead of allocated.
		_didAddPopupThisFrame = false;

		if(_uiEventPool != null)
			_uiEventPool.ClearAllObjects();
		else
		{
			_uiEventPool = ObjectPool.CreatePool(ScriptableObject.CreateInstance<UIEvent>(), true);
			_uiEventPool.transform.parent = transform;
		}

		_didRemoveElementsLastFrame = false;
		_mouseEventWasConsumed = false;

		SetFit();
	}
	
	public UIEvent GetNextUIEvent()
	{
		return (UIEvent)_uiEventPool.GetNextFree();
	}

	public  void Consume(UIElement element)
	{
		if(!element.ConsumesEvents())
			return;

		_mouseEventWasConsumed = true;
	}

	public bool MouseEventWasConsumed()
	{
		return _mouseEventWasConsumed;
	}
	
	/// <summary>
	/// Adds a UI element to the UIManager
	/// </summary>
	/// <param name="element"> will be listed in the UIManager with all other UI element to be handled with inputs </param>
	public void AddUIElement(UIElement element)
	{
		// Popups are queued separately so AddNewElements registers them before ordinary elements
		// in the same frame.
		if(element.IsAPopup())
			_uiPopupElementsToAdd.Add(element);
		else
			_uiElementsToAdd.Add(element);
	}

	public void AddPopup(UIElement element)
	{
		// Play is paused only if it was not paused already; _didPause records this so that closing
		// the last popup resumes only a pause this manager started.
		if(GameStateManager.Exists() && GameStateManager.GetInstance().GetGameState() != GameStateManager.GameState.paused)
		{
			_didPause = true;
			GameStateManager.GetInstance().Pause(true);
		}
		// All popups added in one frame share a single new level, so they form one layer together.
		if(!_didAddPopupThisFrame)
		{
			_didAddPopupThisFrame = true;
			_lastPopupLevel++;
		}
		element.SetPoppedUp(true, _lastPopupLevel);
		
		_popups.Add(element);
		// Every registered element is pushed back by the popup's depth. RemovePopup reverses this,
		// so adds and removes must stay paired.
		MoveAll (element.GetDepth());
	}
	
	public void RemoveAllPopups()
	{
		// DestroyElement removes the popup from _popups through RemovePopup, so index 0 always
		// holds the next popup. The count is taken before the loop because the list shrinks as it
		// runs.
		for(int i = 0, popupsCount = _popups.Count; i < popupsCount; i++)
		{
			_popups[0].DestroyElement();
		}
		_popups.Clear();
	}
	
	public void RemovePopup(UIElement popup)
	{
		// Only removing a popup at the top level lowers the level. A lower popup closing while a
		// higher one is still open keeps the current level.
		if(popup.GetPopupLevel() < _lastPopupLevel)
		{
			//ignore, we legitimately removed some lower layer popups (like rubble clicking) but are still waiting
			//for our unit popup to fade away
		}else{
			_lastPopupLevel--;
		}
		_popups.Remove(popup);
		popup.SetPoppedUp(false, -1);
		MoveAll (-1.0f * popup.GetDepth());
		
		if(_popups.Count == 0)
		{
			if(_didPause && GameStateManager.Exists())
			GameStateManager.GetInstance().UnPause();

			_didPause = false;
		}
	}
	
	private void MoveAll(float levelChange)
	{
		foreach(UIElement element in _uiElements)
		{
			if(element == null)
			{
				continue;
			}

			// Children are detached before the parent is moved so they are not shifted twice, then
			// reattached with their world positions unchanged.
			List<Transform> transformsToReAddLocal = new List<Transform>();
			
			foreach(Transform trans in element.transform)
			{
				transformsToReAddLocal.Add(trans); //-it would be better to locally translate by making a pivot point game object or somehow protect parent child relation... think about this again later
			}
			
			element.transform.DetachChildren();
			
			// The move follows the UI camera's z axis, so a positive change pushes elements away
			// from the camera.
			element.transform.Translate(new Vector3(0.0f, 0.0f, levelChange), UICamera.GetInstance().transform);
			
			foreach(Transform trans in transformsToReAddLocal)
			{	
				trans.parent = element.transform;
			}
		}
	}

	/// <summary>
	/// Removes a UI element from the UIManager
	/// </summary>
	/// <param name="element">
	/// Will no longer be checked in UIManagers _uiElements for performing inputs and updates
	/// </param>
	public void RemoveUIElement(UIElement element)
	{
		if(!RemoveElement(element, false))
			return;
		
		if(element.IsPoppedUp())
		{
			RemovePopup(element);
		}
		_didRemoveElementsLastFrame = true;
	}
	
	/// <summary>
	/// Removes a UI element from the UIManager
	/// </summary>
	/// <param name="element">
	/// Will no longer be checked in UIManagers _uiElements for performing inputs and updates
	/// </param>
	public void RemoveUIElementImmediately(UIElement element)
	{
		RemoveElement(element, true);
	}
	
	public bool RemoveElement(UIElement element, bool immediately)
	{
		// An element still waiting in a pending add list is not in _uiElements, so it is not
		// removed here.
		if(!_uiElements.Contains(element))
			return false;
		
		//clean up case, if a initial click is in progress then we can't find the element
		//to call defocus so just set to null out
		if(element == _initialClickElement)
			_initialClickElement = null;
		
		_uiElements.Remove(element);
		foreach(Transform child in element.transform)
		{
			UIElement childEl = child.GetComponent<UIElement>();
			if(childEl != null)
			{
				if(immediately)
					RemoveUIElementImmediately(childEl);
				else
					RemoveElement(childEl, false);
			}
		}
		return true;
	}
	
	private bool DoAddUIElement(UIElement element)
	{
		if(element == null)
			return false;
		
		if(element.IsAPopup())
		{
			AddPopup(element);
		}
		
		bool elementMovedLevel = false;
		// The new element's level is settled before the sorted insert, so the comparison uses its
		// current value.
		UpdateElement(element, ref elementMovedLevel);
		
		bool didInsert = false; //did we inert mid-list?
		
		for (int i = 0; i < _uiElements.Count; i++) //uses sorted insert
		{
			UIElement listElement = _uiElements[i];
			UpdateElement(listElement, ref elementMovedLevel);
			// The element goes before the first one with a greater level, so elements with equal
			// levels keep the order they were added in.
			if (listElement != null && _uiSorter.Compare(element, listElement) < 0) 
			{
				_uiElements.Insert(i, element);
				didInsert = true;
				break;
			}
		}
		
		if(!didInsert)
		{
			_uiElements.Add(element);
		}
		
		// An ordinary element added while popups are open is pushed back by the depth of every
		// open popup, matching the elements moved when those popups opened.
		if(_popups.Count > 0 && element != null && !element.IsPoppedUp())
		{
			List<Transform> transformsToReAddLocal= new List<Transform>();
			
			foreach(Transform trans in element.transform)
			{
				transformsToReAddLocal.Add(trans); //-it would be better to locally translate by making a pivot point game object or somehow protect parent child relation... think about this again later
			}
			
			element.transform.DetachChildren();
			
			foreach(UIElement popupEl in _popups)
			{
				element.transform.Translate(new Vector3(0.0f, 0.0f, popupEl.GetDepth()), UICamera.GetInstance().transform);
			}
			
			foreach(Transform trans in transformsToReAddLocal)
			{	
				trans.parent = element.transform;
			}
			
		}
		
		return true;
	}

	/// <summary>
	/// If an element is focused and an external source requires the defocus, we can tell the UIManager
	/// to handle it
	/// </summary>
	public void DefocusCurrentItem()
	{
		if(_initialClickElement != null)
		{
			_initialClickElement.Defocus();
			_initialClickElement = null;
		}
	}
	
	/// <summary>
	/// Updates the UIElements, would use FixedUpdate, but that's more about physics,
	/// so use LateUpdate to ensure all logic is done on it's frame, and then we can update the elements to their
	/// final position and such
	/// </summary>
	public void LateUpdate()
	{
		// The consumed flag lasts only one frame. Code that checks MouseEventWasConsumed must run
		// after Update and before this reset.
		_mouseEventWasConsumed = false;
	}
	
	/// <summary>
	/// Updates the UI Elements after a change in some way. Scanning for level changes is handled elsewhere
	/// </summary>
	/// <returns>
	/// if the UIManager found that an update was needed in its internal level sort
	/// </returns>
	private bool UpdateElements()
	{
		bool needsUpdateSort = false;
		foreach (UIElement element in _uiElements)
		{
			UpdateElement(element, ref needsUpdateSort);
		}
		
		return needsUpdateSort;
	}

	private bool AddNewElements()
	{
		bool needsUpdateSort = false;

		// Resetting here lets the popups queued for this frame start a single new level.
		_didAddPopupThisFrame = false;

		if(_uiPopupElementsToAdd.Count != 0)
		{	
			foreach(UIElement element in _uiPopupElementsToAdd)
			{
				if(DoAddUIElement (element))
					needsUpdateSort = true;	
			}
			_uiPopupElementsToAdd.Clear();
		}

		if(_uiElementsToAdd.Count != 0)
		{	
			foreach(UIElement element in _uiElementsToAdd)
			{
				if(DoAddUIElement (element))
					needsUpdateSort = true;	
			}
			_uiElementsToAdd.Clear();
		}
		
		return needsUpdateSort;
	}
	
	/// <summary>
	/// Updates the inputs and does collision checks
	/// </summary>
	public void Update()
	{		

		if(AddNewElements() || _didRemoveElementsLastFrame)
		{
			UpdateElements();
			_didRemoveElementsLastFrame = false;
		}
		
		Vector2 mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		mouse = UICamera.GetInstance().ConvertScreenToUIRelative(mouse);

		// A pointer outside the 0..1 range returns early and leaves _mouseDownLastFrame unchanged.
		if(mouse.x < 0 || mouse.x > 1.0f || mouse.y < 0 || mouse.y > 1.0f)
			return;
		
		//potential optimization: if we don't hit an element (for instance, not even the background) then we don't need to keep checking the _uiEleents list
		
		if(!_mouseDownLastFrame && !Input.GetMouseButton(0))
			return;

		foreach (UIElement element in _uiElements)
		{
			if(element == null)
			{
				// A destroyed element shows up as null in Unity, and setting this flag makes the
				// next frame refresh the element list.
				_didRemoveElementsLastFrame = true;
			}else if(CheckElementHit(element, mouse)) {
				// Only the nearest element that claims the hit handles it, because the list is
				// sorted front to back.
				break;
			}
		}
		_mouseDownLastFrame = Input.GetMouseButton(0);
	}
	
	/// <summary>
	/// Updates an element and finds if the layer order needs to be resorted
	/// </summary>
	private void UpdateElement(UIElement element, ref bool didUpdateLevel)
	{
		if(element.GetStoredLevel () != element.GetPreviousLevel())
		{
			didUpdateLevel = true;
			element.ResetPreviousLevel();
		}
	}
	
	/// <summary>
	/// Checks to see if the mouse is on an element
	/// </summary>
	/// <returns>
	/// <c>true</c> if the mouse is on the element
	/// </returns>
	public bool CheckElementHit(UIElement element, Vector2 mouseScreenPos)
	{
		if(!element.IsShowing() 
		   || !element.CanBeHit() 
		   || (_popups.Count > 0 && (!element.IsPoppedUp() 
		   || element.GetPopupLevel() != _lastPopupLevel)))
		{
			return false;
		}
			
		if(element.DoesHitElement(mouseScreenPos))
		{		
			if(Input.GetMouseButton(0))
			{
				// A press counts as fresh on its first frame, or when the focused element comes
				// back to Down from another status.
				if(!_mouseDownLastFrame || (element == _initialClickElement && element.GetStatus() != UIStatus.Down))
				{
					//we want the status of a press to be Down on network, but a horizonal drag on a scroll view or drag of an item into the group should be Indirect
					//so instead, horizontal movements will bring us into a DownIndirect which will bring us to Down when we cross the deadzone of no movement
					//and any other time we click we can go straight to Down 
					element.SetStatus(UIStatus.Down);
					element.MouseDown();
					Consume(element);
					if(_initialClickElement != null && _initialClickElement != element && _initialClickElement.IsShowing())
					{
						DefocusCurrentItem();
					}
					_initialClickElement = element;
					_initialClickElement.Focus();
					return true;
				}else{
					// Holding the button on an idle element that was not pressed fresh makes it
					// DownIndirect and lets the hit pass to the elements behind it.
					if(element.GetStatus() == UIStatus.Idle)
					{
						element.SetStatus (UIStatus.DownIndirect);
						element.MouseDownIndirect();
						return false;
					}else if(element.GetStatus() != UIStatus.DownIndirect) {
						Consume (element);
						return true;
					}
				}
			}else if(Input.GetMouseButtonUp(0)){

				// A release fires MouseUp only for an element that was directly pressed. A
				// DownIndirect element stays in its status.
				if(element.GetStatus() != UIStatus.Idle && element.GetStatus() != UIStatus.DownIndirect)
				{
					element.SetStatus (UIStatus.Idle);
					element.MouseUp();
					return true;
				}
			}else
			{
				if(element.GetStatus() != UIStatus.Idle)
				{
					element.SetStatus (UIStatus.Idle);
					element.Defocus();
					return false;
				}
			}
			return false;
		}else if(element.GetStatus() != UIStatus.Idle){
			element.SetStatus (UIStatus.Idle);
			element.Defocus();
			return true;	
		}
		
		return false;
	}

}
