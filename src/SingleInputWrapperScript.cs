using UnityEngine;
/// <summary>
/// Base for the platform wrappers; the single-finger limit is the default unless a subclass
/// overrides it.
/// </summary>
public abstract class InputWrapper : InputEventSubject
{
	public static InputWrapper _instance;
	
	//can't instantiate an abstract class, but this needs to be callable by the child type
	protected InputWrapper(){ }
	
	public virtual int GetNumberFingersAllowed()
	{
		return 1;
	}
	
	public static InputWrapper GetInstance()
	{
		return _instance;
	}
}
//This scripts wraps regular input into a GameInputEvent and sends the event to any listener
//for single touch platforms only, this is the fall back if one cannot be determined
public class SingleInputWrapperScript : InputWrapper
{
	Vector2 lastPointerPosition;
	bool mouseBeingHeld;
	bool didMove;
	float _timeHeld;

	// Use this for initialization
	void Start ()
	{
		mouseBeingHeld = false;
		didMove = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!mouseBeingHeld)//if the mouse isn't being held, listen for a new click
		{
			if(Input.GetMouseButtonDown(0))
			{
				mouseBeingHeld = true;
				didMove = false;
				_timeHeld = 0;
				//store where we were clicked
				lastPointerPosition = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
				GameInputEvent e = InputManager.GetInstance().GetNextInputEvent();
				e.Init(BasicInputEventType.TouchDownEvent,lastPointerPosition,new Vector2(),0);
				NotifyListeners(e, true);
			}
			// A press frame sends only TouchDownEvent, so hold time starts counting on the next
			// frame.
			return;
		}
		//if the mouse has already been clicked check for a release
		Vector2 currentPos = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		if(Input.GetMouseButtonUp(0))
		{
			//mouse released
			mouseBeingHeld = false;
			//event to send
			GameInputEvent e = InputManager.GetInstance().GetNextInputEvent();
			//is this a normal click or a drag
			if(!didMove)
			{
				// A release without movement after more than half a second of hold is a TouchEnd,
				// otherwise a plain tap.
				if(_timeHeld > .5f)
				{
					e.Init(BasicInputEventType.TouchEnd,currentPos,new Vector2(),0);
				}
				else
				{
					e.Init(BasicInputEventType.TouchEvent,currentPos,new Vector2(),0);
				}
			}
			else
			{
				e.Init(BasicInputEventType.DragEndEvent,currentPos,new Vector2(),0);
			}
			NotifyListeners(e, true);
		}
		else if(Input.GetMouseButton(0))//if we are still holding down
		{
			//calculate the difference between where the first click is and where
			//the mouse currently is
			Vector2 changeInPosition = lastPointerPosition - currentPos;
			GameInputEvent e = InputManager.GetInstance().GetNextInputEvent();
			e.Init(BasicInputEventType.DragEvent,currentPos,changeInPosition,0);
			NotifyListeners(e, true);
			// Hold time grows only while the button stays down, and TouchHeld carries the running
			// total.
			_timeHeld += Time.deltaTime;

			GameInputEvent e2 = InputManager.GetInstance().GetNextInputEvent();
			e2.Init(BasicInputEventType.TouchHeld,currentPos,new Vector2(),0);
			e2.SetObject(_timeHeld);
			NotifyListeners(e2, true);

			// The reference point follows the mouse, so each drag delta covers only the last
			// frame's movement.
			if(lastPointerPosition != currentPos)
			{
				lastPointerPosition = currentPos;
				didMove = true;
			}
		}//end if we still hold down
	}//end Update


	public override int GetNumberFingersAllowed()
	{
		return 1;
	}
}
