/*
 * Trigger volume that starts the named tutorial the first time the player enters it.
 */
using UnityEngine;

public class TutorialArea : MazeEventSubject {
	
	public string tutorialToLaunch;

	private bool triggered;

	public void OnTriggerEnter (Collider colidee) {
		if (!triggered && colidee.tag =="Player") {
			triggered = true;
			TutorialSystem.GetInstance().StartTutorial(tutorialToLaunch, false);
		}
	}
}
