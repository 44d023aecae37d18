/*
 * Locks a linked sliding block into this slot once the block comes to rest on the slot's grid
 * cell. While a collider stays in the trigger, the linked block's x and z are rounded to whole
 * units and y is set to 0. The result is compared with this slot's position, and on a match the
 * block's placeInSlot runs once, after which isActivated turns off the check.
 */
using UnityEngine;

public class BlockSlot : InteractableObject {
    public GameObject linkedBlock;
    public bool isActivated = false;

    public override bool isTappable
    {
        get { return false; }
    }

    void OnTriggerStay(Collider collidee)
    {
        if (isActivated) {
            return;
        }
        if (collidee.gameObject == linkedBlock)
        {
            // Example: a block at (3.4, 1.2, -2.6) becomes (3, 0, -3), so the slot only ever
            // matches if it sits at y 0 on whole-number x and z.
            Vector3 pos = new Vector3(Mathf.Round(linkedBlock.transform.position.x), 0, Mathf.Round(linkedBlock.transform.position.z));
            if (pos == transform.position)
            {
                SlidingBlock theBlock = linkedBlock.GetComponent<SlidingBlock>();
                theBlock.placeInSlot();
                isActivated = true;
            }
        }
    }

    void OnDrawGizmos()
    {
        if (linkedBlock != null)
        {
            Gizmos.DrawLine(gameObject.transform.position, linkedBlock.transform.position);
        }

    }

}
