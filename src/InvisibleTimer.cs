/*
 * Calls onSwitchToggle on the InteractableObject of every linked object each time more than
 * timeDelay seconds have passed since Start or the last firing. Because the check runs once per
 * frame, a firing can lag by up to a frame. With a zero delay it fires on every frame in which
 * Time.time has advanced.
 */
using System.Collections.Generic;

using UnityEngine;

public class InvisibleTimer : MonoBehaviour {
    public List<GameObject> linkedObjects;
    public float timeDelay;
    private float lastFire;
    // Use this for initialization
    void Start()
    {
        lastFire = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > lastFire + timeDelay)
        {
            foreach (GameObject obj in linkedObjects)
            {
                obj.GetComponent<InteractableObject>().onSwitchToggle();
            }
            lastFire = Time.time;
        }
    }
    void OnDrawGizmos()
    {
        foreach (GameObject linkedObj in linkedObjects)
        {
            Gizmos.DrawLine(gameObject.transform.position, linkedObj.transform.position);
        }

    }
}
