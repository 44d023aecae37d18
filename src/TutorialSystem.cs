/*
 * Singleton that holds the list of tutorials, keeps each one's completion flag in PlayerPrefs, and
 * runs one current tutorial at a time. StartTutorial checks the flags, instantiates the tutorial
 * prefab by name and either shows it at once, pausing the game, or for a combat tutorial hands the
 * enemy to GameStateManager and waits for StartCurrentTutorial. It listens for TutorialDone from
 * the tutorial, then marks the tutorial completed, unpauses when it paused, destroys it, saves the
 * flags and unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Tutorial system handles all the logic for showing tutorials and maintaining a 
 * database of all the existing tutorials.
 */
public class TutorialSystem : MonoBehaviour, IUIHandler {
	
	public List<TutorialData> _tutorialsData;
	private Tutorial _currentTutorial;
	private static TutorialSystem _instance;

	public static bool TUTORIALS_ENABLED = true;
	
	/// <summary>
	/// Later calls do nothing; Init loads the completion flags before any other query.
	/// </summary>
	public static void CreateInstance () {
		if (_instance == null) {
			//Tutorial manager should be in the Resources directory.
			GameObject tutorialManager = (GameObject)Instantiate(AssetLoader.Load("Managers/TutorialSystem",
				typeof(GameObject)));
			_instance = tutorialManager.GetComponent<TutorialSystem>();
			_instance.Init();
			
			DontDestroyOnLoad(tutorialManager);
		}
	}
	
	public static TutorialSystem GetInstance() {
		return _instance;
	}
	
	/**
	 * Initializes the tutorial system.
	 */
	public void Init() {
		//Check tutorials the player has already played.		
		foreach(TutorialData tutorialData in _tutorialsData) {
			// A tutorial named "Intro" uses the key "tut_Intro_played"; a missing key reads as 0,
			// meaning not completed.
			if (PlayerPrefs.GetInt("tut_" + tutorialData.tutorialName + "_played", 0) == 0) {
				tutorialData.hasBeenCompleted = false;
			} else {
				tutorialData.hasBeenCompleted = true;
			}
		}
	}
	
	public int GetNumberTutorials() {
		return _tutorialsData.Count;
	}
	
	public TutorialData GetTutorialData(int index) {
		if (index >= _tutorialsData.Count) {
			return null;
		}
		return _tutorialsData[index];
	}
	
	public TutorialData GetTutorialData(string tutorialName) {
		foreach(TutorialData tutorialData in _tutorialsData) {
			if (tutorialData.tutorialName == tutorialName) {
				return tutorialData;
			}
		}
		return null;
	}
	
	/**
	 * Saves the tutorial system.
	 */
	public void SaveTutorialSystem() {
		foreach(TutorialData tutorialData in _tutorialsData) {
			if (tutorialData.hasBeenCompleted) {
				PlayerPrefs.SetInt("tut_" + tutorialData.tutorialName + "_played", 1);
			} else {
				PlayerPrefs.SetInt("tut_" + tutorialData.tutorialName + "_played", 0);
			}
		}
	}
	
	/// <summary>
	/// False when tutorials are disabled globally, when the name is not in the list, or when it is
	/// already completed and forcePlay is false.
	/// </summary>
	public bool CanLaunchTutorial(string tutorialName, bool forcePlay = false) {
		if (!TUTORIALS_ENABLED) {
			return false;
		}
		
		if (!HasTutorial(tutorialName)) {
			return false;
		}
		
		TutorialData tutorialData = GetTutorialData(tutorialName);
		if (tutorialData.hasBeenCompleted && !forcePlay) {
			return false;
		}
		
		return true;
	}

	public Tutorial StartTutorial(string tutorialName, bool forcePlay = false) {
		if (!CanLaunchTutorial(tutorialName, forcePlay)) {
			return null;
		}

		bool startImmediately = true;
		
		TutorialData tutorialData = GetTutorialData(tutorialName);
		
		// The prefab path repeats the name, so "Intro" loads "Tutorials/Intro/Intro".
		_currentTutorial = (Tutorial)(Instantiate(AssetLoader.Load("Tutorials/"
			+ tutorialData.tutorialName + "/" + tutorialData.tutorialName,
			typeof(Tutorial))));
		
		// Called explicitly after Instantiate; this is where the Tutorial gathers and sorts its
		// sections.
		_currentTutorial.Initialize();
		
		if (_currentTutorial._combatTutorialEnemy != null) {
			GameStateManager.GetInstance().StartCombatTutorial(_currentTutorial._combatTutorialEnemy);
			startImmediately = false;
		} else {
			GameStateManager.GetInstance().Pause(false);
		}
		
		// Registered before any section is shown so TutorialDone reaches HandleUIEvent.
		_currentTutorial.AddListener(this);
		
		if (startImmediately) {
			_currentTutorial.Show();
			_currentTutorial.ShowNextSection();
		}
		
		return _currentTutorial;
	}

	public void StartCurrentTutorial() {
		if (_currentTutorial != null) {
			_currentTutorial.Show();
			_currentTutorial.ShowNextSection();
		}
	}
	
	public Tutorial GetCurrentTutorial() {
		return _currentTutorial;
	}
	
	public TutorialSection GetActiveSection() {
		if (_currentTutorial != null) {
			return _currentTutorial.GetCurrentSection();	
		}
		return null;
		
	}
	
	/**
	 * Checks the tutorial database to see if a tutorial is there.
	 */
	private bool HasTutorial(string tutorialName) {
		if (_tutorialsData == null || _tutorialsData.Count <= 0) {
			return false;
		}
		
		foreach(TutorialData tutorialData in _tutorialsData) {
			if (tutorialData.tutorialName == tutorialName) {
				return true;
			}
		}
		
		return false;
	}
	
	public void FinishTutorial() {
		// Unpauses only for tutorials without a combat enemy, matching the Pause in StartTutorial;
		// requires a current tutorial.
		if (_currentTutorial._combatTutorialEnemy == null) {
			GameStateManager.GetInstance().UnPause();
		}
		_currentTutorial.DestroyElement();
		_currentTutorial = null;
		SaveTutorialSystem();
		AssetLoader.GetInstance().UnloadUnused();
	}
	
	public bool HandleUIEvent(UIEvent e) {
		switch (e.GetEventType()) {
			case UIEventType.TutorialDone:
				// Completion is set before FinishTutorial so SaveTutorialSystem writes it to
				// PlayerPrefs; the method returns false even after handling the event.
				TutorialData tutorialData = GetTutorialData(_currentTutorial._tutorialName);
				tutorialData.hasBeenCompleted = true;
				FinishTutorial();
				break;
			
		}
		return false;
	}
}
