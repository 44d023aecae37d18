/*
 * Tracks whether the first touch is held and prints that touch's per-frame movement while it
 * moves. Touches after the first are never read.
 */
using UnityEngine;

public class MobileCombatInputScript : MonoBehaviour {

    private bool touchBeingHeld = false;
	
	void Start () {
	    touchBeingHeld = false;
	}
	
	void Update () {
	    
        if (Input.touchCount > 0)
        {   
            Touch t = Input.GetTouch(0);
            
            // A Began phase while the touch is already held is ignored. Moved frames print whether
            // or not a hold was recorded.
            if (!touchBeingHeld && t.phase == TouchPhase.Began)
            { 
                touchBeingHeld = true;
            }
            else if (t.phase == TouchPhase.Ended)
            {
                touchBeingHeld = false;
            }
            else if (t.phase == TouchPhase.Moved)
            {
                Vector2 touchDelta = t.deltaPosition;
                print("Mobile: " + touchDelta.x + " , " + touchDelta.y);
            }
        }
	
	}

}
