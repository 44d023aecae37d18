using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to be attached to specific Hit objects to define how the hitting of the combat is controlled. IE: is it a swipe, hold, touch, swirl.
/// This holds the definition of the combat gesture and what to do when it is done with regards to hitting the opponent and showing a result.
/// </summary>
public abstract class IHotspotHitController : CombatEventSubject, IInputHandler
{
	/// <summary>
	/// Controller that initiated this user-combat input.
	/// </summary>
	protected CharacterCombatController _initiator;

	/// <summary>
	/// Controller that takes care of the rendering for this controller.
	/// </summary>
	protected IHitControllerRendering _hitRenderer;

	/// <summary>
	/// Time remaining on the imputed swipe.
	/// </summary>
	protected float _timeRemaining;
	
	/// <summary>
	/// Seconds allowed for the full swipe to be completed.
	/// </summary>
	public float _timeAllowedForAttack;
	
	/// <summary>
	/// Whether the timer has been setup and is going for attacking or not.
	/// </summary>
	private bool _timerGoing;

	/// <summary>
	/// Whether the timer is currently paused.
	/// </summary>
	private bool _paused;
		
	/// <summary>
	/// Reference to the container that we're using for input, we don't set this to a static
	/// variable because it will change for each kind of combat input.
	/// </summary>
	protected HotspotContainer _hotspotContainer;

	/// <summary>
	/// The finger id which was added/is doing this combat.
	/// </summary>
	private int _fingerId;

	/// <summary>
	/// How many fingers max can be on the screen at one time for this type of combat input.
	/// </summary>
	/// <returns>Default -1 which is infinite.</returns>
	public virtual int GetMaxFingers()
	{
		return -1;
	}

	/// <summary>
	/// Returns the type of hit this is: tap, swipe, taparoo.
	/// </summary>
	/// <returns></returns>
	public virtual HitType GetHitType()
	{
		return HitType.None;
	}

	/// <summary>
	/// Destroys the renderer object along with this controller.
	/// </summary>
	public void OnDestroy()
	{
		if (_hitRenderer != null)
		{
			// The renderer is a separate instantiated object, so it has to be destroyed here with
			// its controller.
			Destroy(_hitRenderer.gameObject);
		}
	}

	/// <summary>
	/// Setup the instance of this controller so it knows the combat attack class it is for
	/// as well as knowing what finger it is tracking.
	/// </summary>
	/// <param name="initiator"></param>
	/// <param name="fingerId"></param>
	public void Setup(CharacterCombatController initiator, HotspotContainer container, int fingerId)
	{
		_initiator = initiator;
		_hotspotContainer = container;
		_fingerId = fingerId;
		_timerGoing = false;
		_paused = false;
	}

	/// <summary>
	/// Return the finger id that this controller is tracking events for.
	/// </summary>
	/// <returns>Finger id from the touch that started this controller.</returns>
	public int GetFingerId()
	{
		return _fingerId;
	}

	/// <summary>
	/// Determines if this is tracking the finger id for inputs.
	/// </summary>
	/// <param name="fingerId"></param>
	/// <returns>True if this is tracking this finger otherwise false.</returns>
	public bool MatchesFingerId(int fingerId)
	{
		return _fingerId == fingerId;
	}
		
	/// <summary>
	/// Returns the container/list of hotspots that was setup for this combat action.
	/// </summary>
	/// <returns>Container that holds all the hotspots for this combat.</returns>
	public List<Hotspot> GetHotspots()
	{
		return _hotspotContainer.GetHotspots();
	}
		
	/// <summary>
	/// Finish the input after it has been completed and successful. Schedules movers to do things after its done too (if this is the last hit in the container).
	/// </summary>
	public void Finish()
	{
		_timerGoing = false;
		if (_hitRenderer != null)
		{
			_hitRenderer.FinishRendering();
		}

		DoFinish();
		// Reinitialising the subject after DoFinish means events sent in DoFinish still reach the
		// old listeners.
		InitializeSubject();
	}

	/// <summary>
	/// Initial setup for the controller, loads the renderer and all the combat data.
	/// </summary>
	public virtual void Init()
	{
		// Init our event subject.
		InitializeSubject();

		// Setup our rendering controller for the timer and other stuff needed for the input type - this gets called
		// after each hit objects list has been setup so it can reference the hit objects in the controllers.
		SetupHitRenderer();
		
		// Subclass setup runs last, so the renderer and its listeners are ready when DoInit sends
		// events.
		DoInit();
	}

	/// <summary>
	/// Load the renderer for this controller.
	/// </summary>
	private void SetupHitRenderer()
	{
		IHitControllerRendering renderer = gameObject.GetComponent<IHitControllerRendering>();
		if (renderer != null)
		{
			// A copy is instantiated so the component on this object stays a template; the copy is
			// parented to the controller.
			_hitRenderer = (IHitControllerRendering) UnityEngine.Object.Instantiate(renderer);
			_hitRenderer.transform.parent = this.transform;
			InstallHitRenderer(_hitRenderer);
			DoSetupHitRenderer();
		}
	}

	/// <summary>
	/// Can be overridden to do things after setting up the hit renderer component and before the Init() is called (after Spawn() had been called).
	/// </summary>
	protected virtual void DoSetupHitRenderer()
	{
	}

	/// <summary>
	/// Hook up the renderer to be a listener for this controller, and then children classes will be able to send events to the 
	/// hit renderer/controller.
	/// </summary>
	/// <param name="tempRenderer">The renderer component to accept events from the controller as a listener.</param>
	private void InstallHitRenderer(IHitControllerRendering tempRenderer)
	{
		// Initialize the rendering component.
		tempRenderer.Init();

		// Add a listener, we add it immediately so that the order of events is kept, if we didn't do this then we could possibly
		// be sending off events from this controller to the rendering component before the user events like Setup.
		AddListenerImmediate(tempRenderer);

		// Add rendering as a listener to the hit container which allows it to get the list of hit targets.
		if (_hotspotContainer != null)
		{
			// The renderer listens to the container as well, so it gets hit and miss events
			// directly.
			_hotspotContainer.AddListenerImmediate(tempRenderer);
		}
	}

	/// <summary>
	/// Finish initial setup of the hit controller.
	/// </summary>
	protected virtual void DoInit()
	{
	}
	
	/// <summary>
	/// Can override if need to do things before we delete the object.
	/// </summary>
	protected virtual void DoFinish()
	{
	}
		
	/// <summary>
	/// Setup the time allowed for the swipe to start timing.
	/// </summary>
	public void SetupAllowedTime()
	{
		// Zero or a negative allowance disables the timer, so no ReactionTimeExpired event is ever
		// sent.
		if (_timeAllowedForAttack <= 0)
		{
			_timerGoing = false;
			return;
		}
		
		_timeRemaining = _timeAllowedForAttack;
		_timerGoing = true;
		_paused = false;
	}

	/// <summary>
	/// Pauses the timer if it was previously setup by SetupAllowedTime().
	/// </summary>
	public void PauseTimer()
	{
		if (_timerGoing)
		{
			_paused = true;
		}
	}

	/// <summary>
	/// Unpauses the timer previously paused in PauseTimer, this doesn't do anything if the timer wasn't setup in SetupAllowedTime.
	/// </summary>
	public void UnpauseTimer()
	{
		// Clearing the flag has no effect when the timer is not running, since Update checks
		// _timerGoing first.
		_paused = false;
	}

	/// <summary>
	/// Controller update used for the timer and for checking whether any hotspots are left.
	/// </summary>
	public void Update()
	{
		// If its going then decrement the timer. If time is up, send failed message.
		if (_timerGoing && !_paused)
		{
			_timeRemaining -= Time.deltaTime;
			// Time may fall below zero in one frame; the event fires once because the timer stops
			// right after.
			if (_timeRemaining <= 0)
			{
				GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
				combatEvent.SetSource(_hotspotContainer);
				combatEvent.Init(CombatEventType.ReactionTimeExpired);
				NotifyListeners(combatEvent, true);
				_timerGoing = false;
			}
		}

		// For the bad hotspots that move, the Hotspot owns the mover and does the updating so we have to 
		// check for if the hotspots list is empty.
		if (_hotspotContainer != null && _hotspotContainer.AllDestroyed())
		{
			GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
			combatEvent.SetSource(_hotspotContainer);
			combatEvent.Init(CombatEventType.NoHotspotsLeft);
			NotifyListeners(combatEvent, true);
		}	
	}
		
	/// <summary>
	/// Handle a touch input event and return whether it was used or not.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleTouch(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handle a touch down input event and return whether it was used or not.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleTouchDown(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handle a touch held input event and return whether it was used or not.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleTouchHeld(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handle a touch end input event and return whether it was used or not.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleTouchEnd(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handle a drag input event and return whether it was used or not.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleDrag(GameInputEvent e)
	{
		return false;
	}

	/// <summary>
	/// Handle an end drag input event and return whether it was used or not.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleEndDrag(GameInputEvent e)
	{
		return false;
	}

    /// <summary>
    /// Handle an accelerometer input event and return whether it was used or not.
    /// </summary>
    /// <param name="e">Event to handle.</param>
    /// <returns>True if used otherwise false.</returns>
    public virtual bool HandleAccelerometer(GameInputEvent e)
    {
        return false;
    }
}
