/*
 * Stacks UI elements downward inside a container and, once a visible count is set, shows a window
 * of that many consecutive items. Swipe gestures and scrollUp or scrollDown change _itemOffset.
 * ConstrainCurrent then clamps it, moves the window one item by hiding one end and showing the
 * other, moves the container to match, and updates the arrows through CheckArrows. _itemOffset is
 * 0 at the top and -(itemCount - itemsToShow) at the bottom. The swipe listener registered during
 * setup is removed in DoDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Vertical Scroll")]
public class VerticalScroll : UIContainer, IGestureHandler
{
	/// <summary>
	/// Gap added after each item, in the same screen-relative units as item heights.
	/// </summary>
	public float _itemSpacing;
	/// <summary>
	/// Depth passed to each added item's SetRelativeScreenPosition.
	/// </summary>
	public float _elementLevel;
		
	// Control current elements
	int _itemCount;
	/// <summary>
	/// Also gates swipes: with this off, HandleGestureEvent ignores every gesture.
	/// </summary>
	bool _showArrows;
	
	// Scrolling elements
	int _itemsToShow;
	/// <summary>
	/// Items scrolled: 0 at the top, and one lower for each item scrolled down.
	/// </summary>
	int _itemOffset;
	/// <summary>
	/// Offset at the previous ConstrainCurrent call, used to tell which way the window moved.
	/// </summary>
	int _lastOffset;
	
	UI3DIcon _arrowUp;
	UI3DIcon _arrowDown;
	
	// The elements that this thing is holding
	int _firstItemShown;
	int _lastItemShown;
	/// <summary>
	/// Running screen-relative height that places the next added item below the earlier ones.
	/// </summary>
	float _nextElementHeight;
	List<UIElement> _items;
	
	Vector2 _arrowOffset;
	
	public VerticalScroll() : base()
	{}
	
	protected override void InitializeElement ()
	{
		_arrowOffset = Vector2.zero;
		
		_itemCount = 0;
		_lastOffset = _itemOffset = 0;
		
		// -1 means no limit, so every item shows and scrolling does nothing until SetItemsToShow
		// is called.
		_itemsToShow = -1;
		_firstItemShown = 0;
		_lastItemShown = 0;
		_nextElementHeight = 0.0f;
		
		_items = new List<UIElement>();
		
		_arrowUp = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_arrow_up");
		_arrowUp.SetPixelDimensions(128, 128);
		_arrowUp.SetRelativeScreenPosition(new Vector2(0.0f, 0.0f), 0.05f);
		_arrowDown = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/Customization_UI_arrow_down");
		_arrowDown.SetPixelDimensions(128, 128);
		_arrowDown.SetRelativeScreenPosition(new Vector2(0.0f, 0.0f), 0.05f);
		
		// Arrows are always hidden and never hit 
		_arrowUp.SetCanBeShown(false);
		_arrowDown.SetCanBeShown(false);
		_arrowUp.SetCanBeHit(false);
		_arrowDown.SetCanBeHit(false);
		
		_arrowUp.gameObject.transform.parent = transform;
		_arrowDown.gameObject.transform.parent = transform;
		
		GestureManager.GetInstance().AddGestureListener("Swipe", this);
	}
	
	public override void DoDestroy ()
	{
		// The manager is checked before unregistering, because it may already be gone during
		// teardown.
		if(GestureManager.Exists())
		{
			GestureManager.GetInstance().RemoveGestureListener("Swipe", this);
		}
		
		base.DoDestroy ();
	}
	
	/// <summary>
	/// Only items added after this call are hidden by the limit; items already added stay as they
	/// are.
	/// </summary>
	public void SetItemsToShow(int items)
	{
		_itemsToShow = items;
		_arrowOffset = Vector2.zero;
	}
	
	public void SetItemsToShow(int items, Vector2 offset)
	{
		_itemsToShow = items;
		_arrowOffset = offset;
	}
	
	public void AddElement(UIElement element)
	{
		// Position the element
		element.gameObject.transform.parent = transform;
		// Items stack downward from the centre: with a first item 0.1 tall and spacing 0.02, the
		// second is placed at y = 0.5 - 0.12 = 0.38.
		element.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f - _nextElementHeight), _elementLevel);
		
		// Scroll Data
		_nextElementHeight += element.GetRelativeScreenDimensions().y + _itemSpacing;
		_itemCount++;
		
		_items.Add(element);
		// Hide any items out of range
		
		if(_itemsToShow > 0 && _itemCount > _itemsToShow)
		{
			// Items beyond the visible count are hidden and barred from showing; otherwise the
			// last shown index follows each new item.
			element.Hide();
			element.SetCanBeShown(false);
			CheckArrows();
		}
		else
		{
			_lastItemShown = _itemCount-1;
		}
	}
	
	public static VerticalScroll CreateScroller(float scrollSpacing, float elementLevel, bool showArrows = true)
	{
		GameObject prefab = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/VerticalScroll", typeof(GameObject)));
		VerticalScroll result = prefab.GetComponent<VerticalScroll>();
		
		result._itemSpacing = scrollSpacing;
		result._elementLevel = elementLevel;
		result._showArrows = showArrows;
		result.Initialize();
		
		return result;
	}
	
	/* Arrow functions */

	void ConstrainCurrent()
	{
		// With no limit set, the offset and window stay put.
		if(_itemsToShow <= 0) return;
		
		// Bounds
		if(_itemOffset > 0)
		{
			_itemOffset = 0;
		}
		else if(_itemCount <= _itemsToShow)
		{
			_itemOffset = 0;
		}
		else if(_itemOffset < -1 * (_itemCount - _itemsToShow))
		{
			_itemOffset = -1 * (_itemCount - _itemsToShow);
		}
		
		// The offset is clamped to the range -(itemCount - itemsToShow) to 0, so 8 items with 5
		// shown gives -3 to 0. change is +1 after a step down, -1 after a step up, and 0 when
		// clamped.
		int change = _lastOffset - _itemOffset;
		_lastOffset = _itemOffset;
		
		float heightChange = 0.0f;
		
		if(change > 0) // Going Up
		{
			// Moving toward later items: hide the top item, reveal the next hidden one below it,
			// and use the hidden item's height for the shift.
			heightChange = _items[_firstItemShown].GetRelativeScreenDimensions().y + _itemSpacing;
			_items[_firstItemShown].SetCanBeShown(false);
			_items[_firstItemShown].Hide();
			_firstItemShown++;
			// Scroll one down
			if(_lastItemShown + 1 < _itemCount)
			{
				_items[_lastItemShown+1].SetCanBeShown(true);
				_items[_lastItemShown+1].Show();
				_lastItemShown++;
			}
		}
		else if(change < 0)
		{
			if(_firstItemShown > 0)
			{
				// Moving back: re-show the item above the window and hide the bottom one; the
				// shift uses the newly shown top item's height.
				_items[_firstItemShown - 1].SetCanBeShown(true);
				_items[_firstItemShown - 1].Show();
				_firstItemShown--;
			}
			heightChange = _items[_firstItemShown].GetRelativeScreenDimensions().y + _itemSpacing;
			_items[_lastItemShown].Hide();
			_items[_lastItemShown].SetCanBeShown(false);
			_lastItemShown--;
		}
		
		CheckArrows();
		Vector2 currPos = GetRelativeScreenPosition();
		// The container moves one item height plus spacing per step, upward when change is
		// positive, so later items move into view.
		SetRelativeScreenPosition(new Vector2(currPos.x, currPos.y + heightChange * change), -1.0f);
	}
	
	void CheckArrows()
	{
		if(_itemOffset < 0)
		{
			// The up arrow shows once the view has scrolled past the top, placed at the first
			// shown item's top edge, shifted by _arrowOffset.
			Vector2 scrollUpPosition = _items[_firstItemShown].GetRelativeScreenPosition();
			scrollUpPosition.y += _items[_firstItemShown].GetRelativeScreenDimensions().y * 0.5f - _itemSpacing;
			scrollUpPosition.x += _arrowOffset.x;
			scrollUpPosition.y += _arrowOffset.y;
			if(_showArrows)
			{
				_arrowUp.SetRelativeScreenPosition(scrollUpPosition, 0.01f);
				_arrowUp.SetCanBeShown(true);
				_arrowUp.Show();
			}
		}
		else
		{
			_arrowUp.Hide();
			_arrowUp.SetCanBeShown(false);
		}
		
		// Items remain below while offset plus (itemCount - itemsToShow) is positive: with 8
		// items, 5 shown and offset -1, 3 - 1 = 2.
		if(_itemOffset + (_itemCount - _itemsToShow) > 0)
		{
			_arrowDown.SetCanBeShown(true);
			
			Vector2 scrollDownPosition = _items[_lastItemShown].GetRelativeScreenPosition();
			scrollDownPosition.y -= (_items[_lastItemShown].GetRelativeScreenDimensions().y * 0.5f - _itemSpacing);
			scrollDownPosition.x += _arrowOffset.x;
			scrollDownPosition.y -= _arrowOffset.y;
			if(_showArrows)
			{
				_arrowDown.SetRelativeScreenPosition(scrollDownPosition, 0.01f);
				_arrowDown.Show();
			}
		}
		else
		{
			_arrowDown.Hide();
			_arrowDown.SetCanBeShown(true);
		}
	}
	
	public void Init(){}
	
	public bool HandleGestureEvent(GestureEvent e)
	{
		// With no visible limit, gestures are ignored.
		if(_itemsToShow <= 0) return false;
		
		if(!IsShowing() || !_showArrows)
		{
			return false;
		}
     	// A swipe up steps toward later items and a swipe down toward earlier ones; left and right
     	// swipes are the only ones that return true, and they change nothing.
     	switch(e.GetEventType())
     	{
     	case GestureEventType.SwipeRight:
     		return true;
     	case GestureEventType.SwipeLeft:
     		return true;
     	case GestureEventType.SwipeUp:
     		_itemOffset --;
     		ConstrainCurrent();
     		break;
     	case GestureEventType.SwipeDown:
     		_itemOffset ++;
     		ConstrainCurrent();
     		break;
     	}
     	
     	return false;
	}
	public bool scrollDown()
	{
		_itemOffset --;
     	ConstrainCurrent();
     	// Returns false once the offset has reached the bottom limit, and true while more items
     	// lie below.
     	if(_itemOffset == -1 * (_itemCount - _itemsToShow))
     		return false;
     	return true;
	}
	public bool scrollUp()
	{
		_itemOffset ++;
     	ConstrainCurrent();
     	// Returns false once the offset is back at the top, and true otherwise.
     	if(_itemOffset == 0)
     		return false;
     	return true;
	}
}
