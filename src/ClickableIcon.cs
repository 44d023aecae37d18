/*
 * Passes touches and releases on this icon to the InteractableObject on its parent, so tapping the
 * icon acts on the object it belongs to. The parent component is cached in start and looked up
 * again in each handler while still null. If the parent has none, both handlers return false.
 */
using UnityEngine;

public class ClickableIcon : InteractableObject {
    InteractableObject myObject;
	// Use this for initialization
	public override void start () {
        myObject = transform.parent.gameObject.GetComponent<InteractableObject>();
	}

    void Awake()
    {
        InitializeSubject();
    }

    public override bool onTouch(GameObject player)
    {
        if (myObject == null)
        {
            myObject = transform.parent.gameObject.GetComponent<InteractableObject>();
        }
        if (myObject)
        {
            return myObject.onTouch(player);
        }
        return false;
    }

    public override bool onRelease(GameObject player)
    {
        if (myObject == null)
        {
            myObject = transform.parent.gameObject.GetComponent<InteractableObject>();
        }
        if (myObject)
        {
            return myObject.onRelease(player);
        }
        return false;
    }
}
