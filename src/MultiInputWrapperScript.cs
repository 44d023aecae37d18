using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles up to five fingers, tagging each event with the touch's fingerId so listeners can tell
/// fingers apart.
/// </summary>
public class MultiInputWrapperScript : InputWrapper
{
	// fingerIds that have moved since their touch began
	private HashSet<int> draggedFingers = new HashSet<int>();

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each touch gets its own events in the same frame, so several fingers can send events
		// together.
		foreach(Touch t in Input.touches)
		{
			switch(t.phase)
			{
				case TouchPhase.Began:
				{
					GameInputEvent e = InputManager.GetInstance().GetNextInputEvent();
					e.Init(BasicInputEventType.TouchDownEvent,t.position,new Vector2(),t.fingerId);
					draggedFingers.Remove(t.fingerId);
					NotifyListeners(e, true);
					break;
				}
				case TouchPhase.Moved:
				{
					GameInputEvent de = InputManager.GetInstance().GetNextInputEvent();
					// Delta is negated to match the mouse wrapper's previous-minus-current sign.
					de.Init(BasicInputEventType.DragEvent,t.position,t.deltaPosition * -1,t.fingerId);
					draggedFingers.Add(t.fingerId);
					NotifyListeners(de, true);
					GameInputEvent th = InputManager.GetInstance().GetNextInputEvent();
					th.Init(BasicInputEventType.TouchHeld,t.position,t.deltaPosition * -1,t.fingerId);
					// TouchHeld here carries this frame's deltaTime, not the running hold time the
					// mouse wrapper sends.
					th.SetObject(t.deltaTime);
					NotifyListeners(th, true);
					break;
				}
				case TouchPhase.Stationary:
				{
					GameInputEvent th = InputManager.GetInstance().GetNextInputEvent();
					th.Init(BasicInputEventType.TouchHeld,t.position,t.deltaPosition * -1,t.fingerId);
					th.SetObject(t.deltaTime);
					NotifyListeners(th, true);
					break;
				}
				// Cancelled touches send nothing, so listeners get no end event for that finger.
				case TouchPhase.Canceled:
				{
					//finger lifted when it shouldn't have been or the OS stoled your finger
					break;
				}
				case TouchPhase.Ended:
				{
					GameInputEvent e = InputManager.GetInstance().GetNextInputEvent();
					//indicates what type of ended touch.
					if(t.tapCount > 0)//if a tapCount is greater than 0, we are registering a click not a drag
					{
						e.Init(BasicInputEventType.TouchEvent,t.position,t.deltaPosition * -1,t.fingerId);
					}
					//delta = 0, no tap counted and no drag during this touch, we have a touch and hold
					else if(t.deltaPosition.sqrMagnitude <= 0.0f && !draggedFingers.Contains(t.fingerId))
					{
						e.Init(BasicInputEventType.TouchEnd,t.position,t.deltaPosition * -1,t.fingerId);
					}
					//no tap, but a change in position we have a drag
					else
					{
						e.Init(BasicInputEventType.DragEndEvent,t.position,t.deltaPosition * -1,t.fingerId);
					}
					NotifyListeners(e, true);
					break;
				}
			}//end switch
		}//end for loop
	}//end Update

	public override int GetNumberFingersAllowed()
	{
		return 5;
	}
}
