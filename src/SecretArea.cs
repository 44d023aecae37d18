/*
 * On the player's first entry, toggles the switch listener of each linked object and raises a
 * SecretAreaFound maze event; the gizmo draws lines to the linked objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretArea : MazeEventSubject {
	public List<GameObject> linkedObjects;

	private bool triggered;
	
	public void OnTriggerEnter (Collider colidee) {
		if (!triggered && colidee.tag =="Player") {
			foreach (GameObject obj in linkedObjects) {
				// Each linked object needs an ISwitchListener component, since the cast result is
				// called without a null check.
				ISwitchListener listener = (obj.GetComponent(typeof(ISwitchListener)) as ISwitchListener);
				listener.onSwitchToggle();
			}
			triggered = true;
			MazeEvent secretAreaEvent = MazeSystem.GetInstance().GetNextMazeEvent();
			secretAreaEvent.Init(MazeEventType.SecretAreaFound);
			secretAreaEvent.SetSource(this);
			NotifyListeners(secretAreaEvent);
		}
	}
	
	private void OnDrawGizmos () {
		foreach (GameObject obj in linkedObjects) {
			Gizmos.DrawLine(this.gameObject.transform.position, obj.transform.position);
		}
	}
}
