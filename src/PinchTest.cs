/*
 * Test component that listens for Pinch gestures and sets its x and y scale to the float each
 * PinchGrow or PinchShrink event carries, logging it.
 */
using UnityEngine;

public class PinchTest : MonoBehaviour, IGestureHandler
{
	// Use this for initialization
	void Start () 
	{
		GestureManager.GetInstance().AddGestureListener("Pinch", this);
	}

	/// <summary>
	/// Pinch events are reported as handled; others return false. The event object must be a boxed
	/// float for the casts.
	/// </summary>
	public bool HandleGestureEvent(GestureEvent e)
	{
		switch(e.GetEventType())
		{
		case GestureEventType.PinchGrow: 
			Debug.Log("Pinching grow: " + (float)e.GetObject());
			gameObject.transform.localScale = new Vector3((float)e.GetObject(), (float)e.GetObject(), 1);
				return true;
		case GestureEventType.PinchShrink: 
			Debug.Log("Pinching shrink: " + (float)e.GetObject());
			gameObject.transform.localScale = new Vector3((float)e.GetObject(), (float)e.GetObject(), 1);
				return true;
		}
		
		return false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
