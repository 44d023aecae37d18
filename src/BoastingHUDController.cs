/*
 * Shows one boasting at a time in a sliding pane as boastings change. SetupBoastings builds a
 * hidden, unclickable display for each boasting the BoastingManager reports, then registers as a
 * listener. BoastingChanged events queue the matching display, and Update takes queued displays in
 * order, parenting each to the slider and starting a slide. SetupBoastings must run before Update,
 * which reads the lists and slider it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoastingHUDController : MonoBehaviour, IBoastingHandler
{
	private List<BoastingHUDDisplay> _displays;
	private BoastingHUDDisplay _activeDisplay;
	private List<BoastingHUDDisplay> _displaysReady;
	private SlidingPane _boastingSlider;

	public void OnDestroy()
	{
		if(BoastingManager.Exists())
		{
			BoastingManager.GetInstance().RemoveListener(this);
		}
	}

	public List<BoastingHUDDisplay> GetHUDItems()
	{
		return _displays;
	}

	public SlidingPane GetMainPane()
	{
		return _boastingSlider;
	}

	public void SetupBoastings()
	{
		_boastingSlider = SlidingPane.CreateSlidingPane();
		_boastingSlider.InitializeSlider(new Vector2(-0.25f, 0.25f), new Vector2(0.13f, 0.25f), 
		                                 0.5f, 1.0f, -0.3f, true);

		_displays = new List<BoastingHUDDisplay>();
		_displaysReady = new List<BoastingHUDDisplay>();
		foreach(Boasting b in BoastingManager.GetInstance().GetBoastings())
		{
			BoastingHUDDisplay curr = BoastingHUDDisplay.CreateBoastingHUDDisplay();
			curr.InitializeWithBoasting(b);
			_displays.Add(curr);
			curr.SetRelativeScreenPosition(new Vector2(-0.25f, 0.25f), -0.3f);
			curr.Hide();
			curr.SetCanBeHit(false);
			curr.SetCanBeShown(false);
		}
		_boastingSlider.CalculateContainerSettings();
		_boastingSlider.UpdatePosition(0.0f);

		BoastingManager.GetInstance().AddListenerImmediate(this);
	}

	public void Init()
	{
		
	}

	/// <summary>
	/// Returns true only when a display for the changed boasting exists; the Contains check stops a
	/// boasting that changes again while still queued from being shown twice.
	/// </summary>
	public bool HandleBoastingEvent(BoastingEvent e)
	{
		BoastingEventType eventType = e.GetEventType();
		
		switch(eventType)
		{
		case BoastingEventType.BoastingChanged: 
			Boasting b = (Boasting)e.GetObject();
			foreach(BoastingHUDDisplay curr in _displays)
			{
				if(curr.GetBoasting() == b)
				{
					if(!_displaysReady.Contains(curr))
						_displaysReady.Add(curr);

					return true;
				}
			}
			break;
		}
		return false;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While a display is active, wait for its slide to finish; once the slider stops, that
		// display is hidden and cleared before the next queued one is taken.
		if(_activeDisplay != null)
		{

			if(!_boastingSlider.IsSliding())
			{
				_activeDisplay.SetCanBeShown(false);
				_activeDisplay.Hide();
				_activeDisplay = null;
			}
			else
				return;

		}

		if(_displaysReady.Count > 0)
		{
			// Detaching the slider's children drops the previous display from it, so the slide
			// moves only the display parented below.
			_boastingSlider.transform.DetachChildren();
			_activeDisplay = _displaysReady[0];
			_displaysReady.RemoveAt(0);
			_activeDisplay.UpdateBoasting(true);
			_activeDisplay.SetCanBeShown(true);
			_activeDisplay.transform.parent = _boastingSlider.transform;
			_boastingSlider.StartSlide(false);
		}
	}
}
