using UnityEngine;

/**
 * Data container for a tutorial.
 */
[System.Serializable]
public class TutorialData {
	/// <summary>
	/// Also forms the PlayerPrefs key and the resource path under Tutorials/, so it must match the
	/// asset folder and prefab name.
	/// </summary>
	public string tutorialName;
	public string displayName;
	public bool isCombatTutorial;
	public bool shouldAddToGlossary;
	public bool hasBeenCompleted;
}
