using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * Tutorial is a UIContainer that has tutorial sections and a button to advance sections.
 * This is essentially a button press manager.
 * All elements that are children in the transform hierarchy of Tutorial that are TutorialSections will
 * be registered as such and put into a list.
 */
[AddComponentMenu ("Tutorial/Tutorial")]
public class Tutorial : UIContainer, IUIHandler {
	/// <summary>
	/// Set per tutorial asset; TutorialData keeps the same split as isCombatTutorial.
	/// </summary>
	public enum TutorialType {
		Combat,
		Maze
	}
	
	public string _tutorialName;
	public string _tutorialDisplayName;
	public TutorialType _tutorialType;
	
	private List<TutorialSection> _sections;

	public GameObject _combatTutorialEnemy;
	
	private TutorialSection _currentSection;
	private int _currentSectionId;
	
	/// <summary>
	/// Kept on the instance only; TutorialSystem tracks completion through TutorialData and
	/// PlayerPrefs.
	/// </summary>
	private bool _hasBeenCompleted;

	public bool _shouldAddToGlossary = true;
	
	//This does not get called because Tutorials are created with Instantiate
	//and have Initialize called.
	public void Awake () {
		Debug.LogWarning("Tutorial reawoken");
	}
	
	//This does not get called, because of the above.
	public void Init() {
	}
	
	public bool HasBeenCompleted() {
		return _hasBeenCompleted;
	}
	
	public void SetHasBeenCompleted(bool hasBeenCompleted) {
		_hasBeenCompleted = hasBeenCompleted;
	}


	/**
	 * Initializes the element, gathering all the sections.
	 */
	protected override void InitializeElement() {
		Debug.LogWarning("Tutorial Initialized");
		_sections = new List<TutorialSection>();
		
		// Only direct children are scanned, so sections nested deeper are not found.
		foreach(Transform child in transform) {
			TutorialSection tutorialSection = child.GetComponent<TutorialSection>();
			if (tutorialSection != null) {
				_sections.Add(tutorialSection);
			}
		}

		SectionSorter comparer = new SectionSorter();
		// Sections play in ascending _orderNumber whatever their order in the hierarchy; List.Sort
		// is not stable, so equal numbers may swap.
		_sections.Sort(comparer);

		_currentSectionId = 0;
		_currentSection = null;
	}
	
	public bool ShowNextSection() {
		if (_currentSection != null) {
			// The previous section is destroyed before the done check, so the last section is
			// cleared even when nothing follows.
			_currentSection.DestroyElement();
			_currentSection = null;
		}
		
		if (IsDone()) {
			return false;
		}
		
		_currentSection = _sections[_currentSectionId];
		
		_currentSection.Initialize();
		_currentSection.transform.parent = this.transform;
		
		_currentSection.Show();

		// The id is advanced before the first page is shown, so IsDone turns true once the last
		// section starts, not when it ends.
		_currentSectionId++;
		_currentSection.ShowNextPage();
		
		// The tutorial listens to the section so TutorialSectionDone from its button reaches
		// HandleUIEvent.
		_currentSection.AddListener(this);
		
		return true;
	}
	
	public bool IsDone() {
		return (_currentSectionId >= _sections.Count);
	}
	
	public bool HandleUIEvent(UIEvent e) {
		switch (e.GetEventType()) {
		case UIEventType.TutorialSectionDone:
			NotifyListeners(e, true);
			// Finishing is sent before done so listeners can react while the tutorial still
			// exists; done leads TutorialSystem to destroy it.
			if (!ShowNextSection()) {
				UIEvent eventFinishing = UIManager.GetInstance().GetNextUIEvent();
				eventFinishing.Init(UIEventType.TutorialFinishing);
				eventFinishing.SetSource(this);
				NotifyListeners(eventFinishing, true);
				
				UIEvent eventToSend = UIManager.GetInstance().GetNextUIEvent();
				eventToSend.Init(UIEventType.TutorialDone);
				eventToSend.SetSource(this);
				NotifyListeners(eventToSend, true);
			}
			return true;
		case UIEventType.TutorialPageDone:
		// These are passed straight up so TutorialSystem and others see section-level progress.
		case UIEventType.TutorialDone:
		case UIEventType.TutorialWaiting:
			NotifyListeners(e, true);
			return true;
		}
		return false;
	}

	public TutorialSection GetCurrentSection() {
		return _currentSection;
	}

	/**
	 * Orders sections by their order number.
	 */
	private class SectionSorter : IComparer<TutorialSection> {
		public int Compare(TutorialSection first, TutorialSection second) {
			// Ascending by order number; equal numbers compare as 0.
			if (first._orderNumber > second._orderNumber) {
				return 1;
			}
			if (first._orderNumber < second._orderNumber) {
				return -1;
			}
			return 0;
		}
	}
}
