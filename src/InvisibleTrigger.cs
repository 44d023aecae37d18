/*
 * On the player's first entry, collects up to five linked objects not tagged DoNotPan, pauses the
 * game and hands their InteractableObject components to the main camera for panning. Every linked
 * object left out of that list gets onSwitchToggle instead. In the editor, a gizmo line is drawn
 * to each linked object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class InvisibleTrigger : MazeEventSubject {
	public List<GameObject> linkedObjects;
	
	private bool triggered;
	
	public void OnTriggerEnter(Collider colidee) {
		if (!triggered && colidee.tag =="Player") {
			List<InteractableObject> pannableObjs = new List<InteractableObject>();
			Camera mainCam = GameObject.FindGameObjectWithTag("MainCamera").camera;
			foreach (GameObject obj in linkedObjects) {
				if (obj.tag != "DoNotPan") {
					pannableObjs.Add(obj.GetComponent<InteractableObject>());
					// Caps the pan list at five; eligible objects after the cap are toggled in the
					// second loop instead.
					if (pannableObjs.Count >= 5) {
						break;
					}
				}
			}
			if (pannableObjs.Count > 0) {
				GameStateManager.GetInstance().Pause(false);
				MazeCameraControl mc = mainCam.GetComponent<MazeCameraControl>();
				mc.SetPanObjects(pannableObjs);
			}
			foreach (GameObject obj in linkedObjects) {
				if (!pannableObjs.Contains(obj.GetComponent<InteractableObject>())) {
					(obj.GetComponent(typeof(ISwitchListener)) as ISwitchListener).onSwitchToggle();
				}
			}
			triggered = true;
		}
	}
	
	private void OnDrawGizmos () {
		foreach (GameObject obj in linkedObjects) {
			Gizmos.DrawLine(this.gameObject.transform.position, obj.transform.position);
		}
	}
}
