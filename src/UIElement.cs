/*
 * Serves as the abstract base for UI components that register with UIManager and receive pointer
 * events. It holds the per-element state the manager reads: visibility, hit and consume flags,
 * popup level, sort level, transparency and collision size. Initialize resets that state, queues
 * the element with the manager and hides it. Show, Hide and the hit, consume, popup and
 * transparency setters pass the same value to each child that has a UIElement, and those children
 * pass it on to theirs. Each input method takes a pooled UIEvent from the manager, notifies
 * listeners, then calls a virtual Do* hook for subclasses.
 */
using UnityEngine;
using System;

/// <summary>
/// Base class for all UI Elements that get registered into the UIManager.
///
/// Currently two types of UIElements are UI2DElements and UI3DElements.
///
/// </summary>
public abstract class UIElement : UIEventSubject
{
	/// <summary>
	/// Written only by Show and Hide; SetTexture reads it to decide whether a newly textured
	/// renderer should be enabled.
	/// </summary>
	private bool _isShowing = false;

	protected UIStatus _status;
	protected float _transparency;
	private bool _canBeHit;
	private bool _consumesEvents;
	protected bool _useCollisionSize;
	protected Vector2 _collisionSize;
	protected bool _shouldPopup; //should the element pop up when shown
	private bool _isPoppedUp;
	/// <summary>
	/// Stops OnDestroy from running DoDestroy a second time, and tells DoDestroy whether to use
	/// immediate or deferred removal from the manager.
	/// </summary>
	private bool _isBeingDestroyed = false;
	private UI3DIcon _boundaryIcon; //used as a little inline component in UIElements to show boundary of element when debugging

	/// <summary>
	/// UIManager compares _level with _previousLevel to detect a level change that needs a re-sort;
	/// ResetPreviousLevel makes them equal again.
	/// </summary>
	protected float _previousLevel = 1.0f;
	protected float _level = 1.0f;
	private bool _canBeShown = true;
	/// <summary>
	/// -1 means not part of a popup; SetPoppedUp sets it for the element and its children.
	/// </summary>
	private int _popupLevel = -1;

	/// <summary>
	/// UIManager shifts the other elements by this amount along the UI camera's axis when this
	/// element is added or removed as a popup.
	/// </summary>
	protected float _depth = 2.0f;

	public static Texture GetTexture(string textureName)
	{
		Texture tex = AssetLoader.Load("Textures/" + textureName, typeof(Texture)) as Texture;
		if(tex == null)
		{
			Debug.LogWarning("UIElement: couldn't load texture " + textureName);
			return null;
		}
		return tex;
	}


	public void OnDestroy()
	{
		// Runs before the guard, so the material is destroyed even when DoDestroy already ran
		// through DestroyElement.
		if(gameObject.renderer != null && gameObject.renderer.material != null)
		{
			UnityEngine.Object.Destroy(gameObject.renderer.material);
		}

		if(_isBeingDestroyed)
			return;

		// The flag is set before DoDestroy, so DoDestroy takes the RemoveUIElementImmediately
		// branch when the element is destroyed directly.
		_isBeingDestroyed = true;
		DoDestroy ();
	}


	public static Rect GetRelativeRect(float relativeX, float relativeY, float width, float height)
	{
		// Flips y before scaling. For example, (0.5, 0.25) with a 100x50 size gives x = 640 - 50 =
		// 590 and y = 0.75*800 - 25 = 575.
		relativeY = 1f - relativeY ;

		Rect rect = new Rect(relativeX*UIManager.EXPECTED_WIDTH - width*0.5f, relativeY*UIManager.EXPECTED_HEIGHT- height*0.5f, width, height); 
		return rect;
	}

	public virtual void SetToFullScreen(float level = 1.0f, bool stretch = true, bool useNonTransparencyShader = false)
	{
		// Adds 5 pixels to each expected dimension, then centres the element at the middle of the
		// screen on the given level.
		SetPixelDimensions(UIManager.EXPECTED_WIDTH+5, UIManager.EXPECTED_HEIGHT+5);
		SetRelativeScreenPosition(new Vector2(0.5f, 0.5f), level);
	}

	/// <summary>
	/// This and the other geometry methods below only log an error and return zero. Subclasses must
	/// override them, because DoesHitElement and ShowBorders depend on them.
	/// </summary>
	public virtual Vector2 GetScreenDimensions()
	{
		Debug.LogError("Using unimplemented method GetScreenDimensions");
		return Vector2.zero;
	}

	public virtual Vector2 GetRelativeScreenDimensions()
	{
		Debug.LogError("Using unimplemented method GetRelativeScreenDimensions");
		return Vector2.zero;
	}

	/// <summary>
	/// Gets the relative screen position, 0 to 1 in the x and y as height and width percentages
	/// </summary>
	/// <returns>The relative screen position.</returns>
	public virtual Vector2 GetRelativeScreenPosition()
	{
		Debug.LogError("Using unimplemented method GetRelativeScreenPosition");
		return Vector2.zero;
	}

	/// <summary>
	/// Gets the screen position in absolute pixels
	/// </summary>
	/// <returns>The screen position.</returns>
	public virtual Vector2 GetScreenPosition()
	{
		Debug.LogError("Using unimplemented method GetScreenPosition");
		return Vector2.zero;
	}

	public virtual void SetScreenPosition(Vector2 screenPosition, float level = -1)
	{
		Debug.LogError("Using unimplemented method SetScreenPosition");
	}

	public virtual void SetRelativeScreenPosition(Vector2 screenPosition, float level = -1)
	{
		Debug.LogError("Using unimplemented method SetRelativeScreenPosition");
	}


	public virtual void SetPixelDimensions(float width, float height)
	{
		Debug.LogError("Using unimplemented method SetPixelDimensions");
	}

	/// <summary>
	/// Virtual, so the manager's level sort can see an overridden value. GetStoredLevel always
	/// returns the raw field.
	/// </summary>
	public virtual float GetLevel()
	{
		return _level;
	}

	public float GetStoredLevel()
	{
		return _level;
	}

	public float GetPreviousLevel()
	{
		return _previousLevel;
	}
	
	public void ResetPreviousLevel()
	{
		// Copies the possibly overridden level into _level and then into _previousLevel, so the
		// next UpdateElement call sees no change.
		_level = GetLevel();
		_previousLevel = _level;
	}

	public bool IsShowing()
	{
		return _isShowing;
	}

	public void SetCanBeShown(bool canShow)
	{
		_canBeShown = canShow;
	}

	/// <summary>
	/// Hide ignores _canBeShown. Children are hidden before this element's DoHide hook runs.
	/// </summary>
	public void Hide()
	{
		_isShowing = false;
		foreach(Transform trans in transform)
		{
			UIElement uiEl = trans.gameObject.GetComponent<UIElement>();
			if(uiEl)
			{
				uiEl.Hide ();
			}
		}

		DoHide();
	}

	public void Show()
	{
		// Returning here also leaves every child hidden.
		if(!_canBeShown)
			return;
		_isShowing = true;
		foreach(Transform trans in transform)
		{
			UIElement uiEl = trans.gameObject.GetComponent<UIElement>();
			if(uiEl)
			{
				uiEl.Show ();
			}
		}


		DoShow ();
	}

	protected virtual void DoShow()
	{}

	protected virtual void DoHide()
	{}
	
	public void SetCanBeHit(bool hit)
	{
		_canBeHit = hit;
		foreach(Transform trans in transform)
		{
			UIElement uiEl = trans.gameObject.GetComponent<UIElement>();
			if(uiEl)
			{
				uiEl.SetCanBeHit (hit);
			}
		}
	}

	public bool CanBeHit()
	{
		return _canBeHit;
	}

	public void SetConsumesEvents(bool consume)
	{
		_consumesEvents = consume;
		foreach(Transform trans in transform)
		{
			UIElement uiEl = trans.gameObject.GetComponent<UIElement>();
			if(uiEl)
			{
				uiEl.SetConsumesEvents(consume);
			}
		}
		
	}
	
	public bool ConsumesEvents()
	{
		return _consumesEvents;
	}


	/// <summary>
	/// Children get the same popupLevel, so CheckElementHit treats them as part of this popup's
	/// layer.
	/// </summary>
	public void SetPoppedUp(bool popped, int popupLevel)
	{
		_isPoppedUp = popped;
		_popupLevel = popupLevel;
		foreach(Transform trans in transform)
		{
			UIElement uiEl = trans.gameObject.GetComponent<UIElement>();
			if(uiEl)
			{
				uiEl.SetPoppedUp(popped, popupLevel);
			}
		}
	}
	
	public bool IsPoppedUp()
	{
		return _isPoppedUp;
	}
	
	public int GetPopupLevel()
	{
		return _popupLevel;
	}

	public bool IsAPopup()
	{
		return _shouldPopup;
	}

	public float GetDepth()
	{
		return _depth;
	}
	
	public virtual void Initialize()
	{
		// Sets defaults, then queues the element with AddUIElement. The element joins the
		// manager's sorted list only on the manager's next Update, and the final Hide means every
		// element starts hidden. AddUIElement reads IsAPopup, so _shouldPopup must already be set
		// by InitializeElement.
		gameObject.transform.position = UICamera.GetInstance().GetPositionForLevel(0.0f);

		_canBeHit = true;
		_consumesEvents = true;
		_isPoppedUp = false;
		_status = UIStatus.Idle;
		_transparency = 1.0f;
		InitializeSubject();
		InitializeElement();
		UIManager.GetInstance().AddUIElement(this);
		Hide();
	}

	protected virtual void InitializeElement()
	{}

	public void DestroyElement()
	{
		// Listeners get ElementClosing before removal. _isBeingDestroyed is still false at this
		// point, so DoDestroy uses the deferred RemoveUIElement, which also undoes popup state.
		// The later Destroy triggers OnDestroy, which then skips DoDestroy.
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.ElementClosing);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoDestroy ();


		UnityEngine.GameObject.Destroy(gameObject);
	}

	public void SoftDestroyElement()
	{
		// Same notification and removal as DestroyElement, but the GameObject stays alive.
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.ElementClosing);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoDestroy ();
	}

	public virtual void DoDestroy()
	{
		// Guards against the manager already being gone, for example during shutdown.
		if(UIManager.Exists() && UIManager.GetInstance() != null)
		{
			if(_isBeingDestroyed)
				UIManager.GetInstance().RemoveUIElementImmediately(this);
			else
				UIManager.GetInstance().RemoveUIElement(this);
		}
		_isBeingDestroyed = true;
	}


	public Texture GetTexture()
	{
		if(gameObject.renderer)
		{
			return gameObject.renderer.material.mainTexture;
		}
		
		return null;
	}

	public void SetTexture(string textureName)
	{
		Texture tex = null;
		// A successful texture-pack install returns early, so the renderer, name and enabled state
		// are left as the packer set them.
		if(TexturePacker.Exists() && TexturePacker.GetInstance().InstallPackImage(textureName, gameObject))
			return;

		if(tex == null)
		{
			tex = AssetLoader.Load("Textures/" + textureName, typeof(Texture)) as Texture;
		}
		
		if(tex == null)
		{
			Debug.LogWarning("UIElement: couldn't load texture Textures/" + textureName);
			return;
			
		}
		SetTexture(tex);
	}

	public void SetTexture(Texture texture)
	{
		if(gameObject.renderer)
		{
			// The renderer is turned on only while the element is showing. A null texture clears
			// the name and turns the renderer off.
			gameObject.renderer.material.mainTexture = texture;
			if(texture != null)
			{
				gameObject.name = texture.name;
				if(IsShowing())
					gameObject.renderer.enabled = true;
			}else{
				gameObject.name = String.Empty;
				gameObject.renderer.enabled = false;
			}
		}
	}
	
	public void SetUseCustomCollision(bool useCustom)
	{
		_useCollisionSize = useCustom;
	}

	protected virtual Vector2 DoCalculateBoundary()
	{
		Debug.LogError("UIElement: using unimplemented function DoCalculateBoundary");
		return Vector2.zero;
	}

	public void SetCustomCollisionBoundary(Vector2 collisionSize, bool useCollisionSize = true)
	{
		// Stores the size relative to the expected resolution; for example, (128, 80) pixels
		// becomes (0.1, 0.1).
		_collisionSize = new Vector2(collisionSize.x / UIManager.EXPECTED_WIDTH,
		                             collisionSize.y / UIManager.EXPECTED_HEIGHT);
		SetUseCustomCollision(useCollisionSize);
	}


	public void SetCustomRelativeCollisionBoundary(Vector2 collisionSize, bool useCollisionSize = true)
	{
		_collisionSize = collisionSize;
		SetUseCustomCollision(useCollisionSize);
	}
	
	public bool IsUsingCustomSize()
	{
		return _useCollisionSize;
	}

	public Vector2 GetCustomCollisionSize()
	{
		// Scales by the camera's width and height in use, not by the expected constants, so the
		// pixel result follows the actual screen.
		return new Vector2(_collisionSize.x * UICamera.GetInstance().GetWidthInUse(),
		                                          _collisionSize.y * UICamera.GetInstance().GetHeightInUse());
	}
	
	public Vector2 GetCustomRelativeCollisionSize()
	{
		return _collisionSize;
	}
	
	
	/// <summary>
	/// Works in relative units, centred on the element's position. For example, center (0.5, 0.5)
	/// with size (0.2, 0.1) hits for x in 0.4–0.6 and y in 0.45–0.55.
	/// </summary>
	public virtual bool DoesHitElement(Vector2 screenPosition)
	{
		Vector2 center = GetRelativeScreenPosition();
		Vector2 size;
		if(_useCollisionSize)
		{
			size = _collisionSize;
		}else{
			size = GetRelativeScreenDimensions();
		}
		
		Rect rec = new Rect(center.x - size.x*0.5f, center.y - size.y*0.5f, size.x, size.y);
		return rec.Contains(screenPosition);
	}
	
	public UIStatus GetStatus()
	{
		return _status;
	}
	
	public void SetStatus(UIStatus status)
	{
		_status = status;
	}
	
	/// <summary>
	/// UIManager sets the status before calling this. Listeners see the event before the subclass
	/// hook runs.
	/// </summary>
	public void MouseDown()
	{
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.MouseDown);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoMouseDown();
	}

	/// <summary>
	/// UIManager calls this when the status moves from Idle to DownIndirect while the button is
	/// held.
	/// </summary>
	public void MouseDownIndirect()
	{
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.IndirectlyFocused);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoMouseIndirect();
	}
	
	public void MouseUp()
	{
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.MouseUp);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoMouseUp();
	}

	public void Focus()
	{
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.Focused);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoFocus ();
	}

	public void Defocus()
	{
		UIEvent ev = UIManager.GetInstance().GetNextUIEvent();
		ev.Init(UIEventType.Unfocused);
		ev.SetSource(this);
		NotifyListeners(ev, true);
		DoDefocus ();
	}

	/// <summary>
	/// Virtual, so overrides may add their own handling; this base version only stores the value
	/// and passes it to child elements.
	/// </summary>
	public virtual void SetTransparency(float transparency)
	{
		_transparency = transparency;

		foreach(Transform trans in gameObject.transform)
		{
			UIElement uiEl = trans.gameObject.GetComponent<UIElement>();
			if(uiEl)
			{
				uiEl.SetTransparency(transparency);
			}
		}
	}

	public float GetTransparency()
	{
		return _transparency;
	}

	protected virtual void DoMouseDown()
	{
	}
		
	protected virtual void DoMouseUp()
	{
	}
		
	protected virtual void DoMouseIndirect()
	{
	}

	protected virtual void DoFocus()
	{
	}

	protected virtual void DoDefocus()
	{
	}

	public void ShowBorders()
	{
		Debug.Log ("Showing borders");
		if(_boundaryIcon == null)
		{
			_boundaryIcon = UI3DIcon.Create3DIcon("UITextures/attackOverlay");
			gameObject.transform.parent = transform;
		}

		// Uses this element's screen dimensions and relative position, so it needs subclass
		// overrides, and it places the icon at level 5.
		_boundaryIcon.SetPixelDimensions(GetScreenDimensions().x, GetScreenDimensions().y);
		_boundaryIcon.SetRelativeScreenPosition(GetRelativeScreenPosition(), 5.0f);
		_boundaryIcon.Show();
	}
		
	/// <summary>
	/// The icon is only hidden, not destroyed, so the next ShowBorders reuses it.
	/// </summary>
	public void HideBorders()
	{
		if(_boundaryIcon != null)
			_boundaryIcon.Hide();
	}
}
