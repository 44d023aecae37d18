/*
 * Runs a scripted tutorial fight driven by the tutorial system. StartCombat starts the current
 * tutorial and registers with it, a TutorialWaiting UI event permits attacks, and UpdateCombat
 * then makes the enemy attack with one ability at a time. Each attack builds a hotspot container
 * and one hit controller per allowed finger, and both this mechanic and the tutorial's active
 * section hear the container's events. HandleCombatEvent turns some events into tutorial events
 * and forwards the rest. When reaction time runs out or no hotspots remain, it detaches input and
 * flags the attack to be torn down on the next update.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMechanic : CombatMechanic, ICombatHandler, IGestureHandler, IUIHandler
{
	// Classes with references
	private PlayerCombatController _player;
	private CharacterCombatController _enemy;
	
	private Ability _currentAttack;
	private Ability _secondaryAttack;
	private bool _attackBeingMade;
	
	/// <summary>
	/// Set by FinishAttack during event handling; the next UpdateCombat calls StopCurrentAttack and
	/// clears it.
	/// </summary>
	private bool _stoppingAttack;

	/// <summary>
	/// Hit controllers of the running attack; only RemoveHotspots empties this list.
	/// </summary>
	private List<IHotspotHitController> _hitControllers;
	private HotspotContainer _hotspotContainer;
	private HotspotShapeSpecs shapeSpecs;
	/// <summary>
	/// Level of the latest hit hotspot, reset to HotspotLevel.None when an attack starts.
	/// </summary>
	private HotspotLevel _lastHitspotHit;
	/// <summary>
	/// True from a TutorialWaiting UI event until reaction time expires or no hotspots remain.
	/// While it is true, every update without a running attack starts a new one.
	/// </summary>
	private bool _canMakeAttack;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	public override bool IsCombatEngaged()
	{
		// Engagement follows the tutorial's permission to attack, not the enemy's state.
		return _canMakeAttack;
	}
	
	public override void InitializeForCombat()
	{
		_canMakeAttack = false;
		
		InitializeSubject();

		_enemy = null;
		_lastHitspotHit = HotspotLevel.None;
		_currentAttack = null;
		_attackBeingMade = false;
		_stoppingAttack = false;

		shapeSpecs = ScriptableObject.CreateInstance<HotspotShapeSpecs>();

		_hitControllers = new List<IHotspotHitController>();
		_hotspotContainer = null;
	}
	
	public override void StartCombat()
	{
		TutorialSystem.GetInstance().StartCurrentTutorial();

		Tutorial tutorial = TutorialSystem.GetInstance().GetCurrentTutorial();
		tutorial.AddListener(this);
	}
	
	public override void FinishCombat()
	{
		// The flick listener is removed only when a gesture manager still exists.
		if (GestureManager.Exists())
		{
			GestureManager.GetInstance().RemoveGestureListener("Flick", this);
		}
		StopCurrentAttack();
	}

	public override void LoadPlayer(PlayerCombatController p)
	{
		if (p == null)
		{
			Debug.LogError("Player combat controller is null");
			return;
		}

		_player = p;
		// Flicks are listened to only when the player has the Dodge passive.
		if (_player.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Dodge))
		{
			GestureManager.GetInstance().AddGestureListener("Flick", this);
		}
	}
	
	public override void LoadEnemy(CharacterCombatController e)
	{
		if (e == null)
		{
			Debug.LogError("Enemy combat controller is null");
			return;
		}
		
		_enemy = e;
	}

	public override void UpdateCombat()
	{
		if (_hotspotContainer != null)
		{
			_hotspotContainer.CheckForDeletedHotspots();
		}

		if (_attackBeingMade)
		{
			if (_stoppingAttack)
			{
				StopCurrentAttack();
				_stoppingAttack = false;
			
				return;
			}
		}
		else if (_canMakeAttack)
		{
			// Attack with the enemy
			AttackWithCharacter(_enemy);
		}
	}
	
	public override bool AttackWithCharacter(CharacterCombatController character, Ability forcedAttack = null)
	{
		InitializeSubject();
		
		if (character == null)
		{
			Debug.LogError("Character is null");
			return false;
		}

		IAttackBehavior selector = character._attackBehavior;
		if (selector == null)
		{
			Debug.LogError("No attack selector");
			return false;
		}
		// forcedAttack is not used; the ability always comes from the character's selector.
		_currentAttack = selector.GetAbility(character);

		if (_currentAttack == null)
		{
			Debug.LogError("No attack ability");
			return false;
		}
		_currentAttack.transform.parent = this.transform;

		_attackBeingMade = true;
		_lastHitspotHit = HotspotLevel.None;

		// These resets are overwritten at once: the critical chance becomes the player's rage
		// level and the difficulty is fixed at 1.
		shapeSpecs.chanceOfCritical = 0.0f;
		shapeSpecs.difficulty = 0;

		// Hard coding for now
		shapeSpecs.chanceOfCritical = _player.GetRageLevel();
		shapeSpecs.difficulty = 1;

		IHotspotHitController hitController = _currentAttack.gameObject.GetComponent<IHotspotHitController>();
		shapeSpecs.hitType = hitController.GetHitType();

		// Play animation if needed
		if (_currentAttack._animationToPlay != null && _currentAttack._animationToPlay != string.Empty && character.GetAnimator() != null)
		{
			// The clip plays only if the animator has a state with that name, and idle is queued
			// to follow it.
			if (character.GetAnimator()[_currentAttack._animationToPlay] != null)
			{
				character.GetAnimator().CrossFade(_currentAttack._animationToPlay);
				character.GetAnimator().CrossFadeQueued("idle");
			}
		}

		// Verify no hit controllers are left over
		if (_hitControllers.Count > 0)
		{
			Debug.LogError("Hit controllers wasn't properly released");
		}
		
		IHotspotShape hotspotShape = _currentAttack.gameObject.GetComponent<IHotspotShape>();
		_hotspotContainer = hotspotShape.ExtractHotspotShape(_player, _enemy, shapeSpecs);
		_hotspotContainer.InitializeSubject();
		_hotspotContainer.AddListener(this);
		// The active section hears both the container's events and this mechanic's notifications,
		// including those raised in HandleCombatEvent.
		_hotspotContainer.AddListener(TutorialSystem.GetInstance().GetActiveSection());
		AddListener(TutorialSystem.GetInstance().GetActiveSection());
		
		// Verify no hit controllers are left over
		if (_hitControllers.Count > 0)
		{
			Debug.LogError("Hit controllers not properly cleared out");
		}

		
		// The finger count is the input's allowed count, capped by the controller's maximum when
		// that is positive, and at least 1. For example, 2 allowed with a maximum of 1 gives 1,
		// and 0 allowed gives 1.
		int fingerCount = InputManager.GetInstance().GetInput().GetNumberFingersAllowed();
		if (hitController.GetMaxFingers() > 0)
		{
			fingerCount = Mathf.Min(hitController.GetMaxFingers(), InputManager.GetInstance().GetInput().GetNumberFingersAllowed());
		}
		
		if (fingerCount <= 0)
		{
			fingerCount = 1;
		}
		
		for (int i = 0; i < fingerCount; i++)
		{
			Debug.Log("---------Instantiating hit controller---------");
			Debug.Log("Hit controller: " + hitController.gameObject.name);
			IHotspotHitController hit = (IHotspotHitController) GameObject.Instantiate(hitController);
			hit.gameObject.transform.parent = this.transform;
			hit.Setup(character, _hotspotContainer, i);
			if (i == 0)
			{
				// SetupAllowedTime runs only for the first controller.
				hit.SetupAllowedTime();
			}
			hit.Init();
			InputManager.GetInstance().GetInput().AddListener(hit);
			
			hit.AddListener(this);
			
			_hitControllers.Add(hit);
		}

		// The arrow effects depend on the enemy's Dodge passive, while flick listening depends on
		// the player's.
		if (_enemy.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Dodge))
		{
			// Arrows baby!
			Debug.Log("---------Instantiating dodge effects---------");
			GameObject _dodgeLArrow = (GameObject) GameObject.Instantiate(AssetLoader.Load("Effects/dodge/dodge_arrows_l", typeof(GameObject)));
			GameObject _dodgeRArrow = (GameObject) GameObject.Instantiate(AssetLoader.Load("Effects/dodge/dodge_arrows_r", typeof(GameObject)));
			
			// Parenting under the ability object means the arrows are removed when
			// StopCurrentAttack destroys that object.
			_dodgeLArrow.transform.parent = _currentAttack.gameObject.transform;
			_dodgeRArrow.transform.parent = _currentAttack.gameObject.transform;
			
			// Places the arrows 2 units left and right, 1 up and 5 ahead in the player's local
			// space.
			_dodgeLArrow.transform.position = 
				_player.transform.TransformPoint(new Vector3(-2.0f,
				                                              1.0f,
				                                              5.0f));
			
			_dodgeRArrow.transform.position = 
				_player.transform.TransformPoint(new Vector3(2.0f,
				                                              1.0f,
				                                              5.0f));
		}
		return true;
	}

	private void DisableHotspots()
	{
		_hotspotContainer.DisableHotspots();
	}

	/// <summary>
	/// In the FinishAttack path, DisableHitControllers has already detached input; this method only
	/// destroys the objects and the hotspots.
	/// </summary>
	private void RemoveHotspots()
	{
		// Remove hit controllers
		foreach (IHotspotHitController hit in _hitControllers)
		{
			GameObject.Destroy(hit.gameObject);
		}
		
		_hitControllers.Clear();

		if (_hotspotContainer != null)
		{
			_hotspotContainer.DeleteHotspots();
			_hotspotContainer.InitializeSubject();
			_hotspotContainer = null;
		}
	}
	
	protected override void StopCurrentAttack()
	{
		// This guard makes a later call, such as from FinishCombat after an update has already
		// stopped the attack, do nothing.
		if (!_attackBeingMade)
		{
			return;
		}
		
		InitializeSubject();

		RemoveHotspots();

		// Clear current effects (particles, etc)
		GameObject.Destroy(_currentAttack.gameObject);
		
		_currentAttack = null;
		_attackBeingMade = false;
	}

	/// <summary>
	/// Stops each controller and detaches it from input but keeps it in the list, so RemoveHotspots
	/// can destroy it later.
	/// </summary>
	private void DisableHitControllers()
	{
		if (_hitControllers.Count > 0)
		{
			foreach (IHotspotHitController hit in _hitControllers)
			{
				hit.Finish();
				InputManager.GetInstance().GetInput().RemoveListener(hit);
			}
		}
	}
	
	private void FinishAttack()
	{
		_stoppingAttack = true;
		DisableHitControllers();
	}
	
	public bool HandleCombatEvent(GameCombatEvent e)
	{
		switch (e.GetEventType())
		{
			// hit anywhere
			case CombatEventType.HitHotspot:
				// Copy hotspot hit to send with combatEvent
				_lastHitspotHit = (HotspotLevel)e.GetTarget();
				
				// A bad hotspot is announced as RedHotSpotHit, and the original event is not
				// forwarded.
				if (_lastHitspotHit == HotspotLevel.Bad)
				{
					GameCombatEvent redHit = CombatSystem.GetInstance().GetNextCombatEvent();
					redHit.Init(CombatEventType.RedHotSpotHit);
					NotifyListeners(redHit);
					
					return true;
				}
				break;
			
			// For combos, add successes
			case CombatEventType.AllSpotsHit:
				// Inform listeners of finished gesture combo
				GameCombatEvent finished = CombatSystem.GetInstance().GetNextCombatEvent();
				// AllSpotsHit is replaced by GestureCompleted and is not forwarded itself.
				finished.Init(CombatEventType.GestureCompleted);
				NotifyListeners(finished);
				return true;
			
			// Needed for rage
			case CombatEventType.GestureStopped:
				// The event object carries a float time; a positive value is announced as
				// Shielded, and the original event is dropped either way.
				float time = (float) e.GetObject();
				if (time > 0.0f)
				{
					GameCombatEvent message = CombatSystem.GetInstance().GetNextCombatEvent();
					message.Init(CombatEventType.Shielded);
					NotifyListeners(message);
				}
				return true;

			// GestureEnded and hits on hotspots that are not bad fall through and are forwarded
			// unchanged.
			case CombatEventType.GestureEnded:
				break;

			case CombatEventType.ReactionTimeExpired:
			case CombatEventType.NoHotspotsLeft:
				// The attack is only flagged here and torn down on the next UpdateCombat; clearing
				// _canMakeAttack blocks a new one until the tutorial waits again.
				FinishAttack();
				_canMakeAttack = false;
				break;
		}
		
		// Notify all listeners of the event once
		NotifyListeners(e);
		
		return true;
	}
	
	public bool HandleUIEvent(UIEvent e)
	{
		if (e.GetEventType() == UIEventType.TutorialWaiting)
		{
			_canMakeAttack = true;
			return true;
		}
		
		else if (e.GetEventType() == UIEventType.TutorialFinishing)
		{
			// Input is detached before the enemy is destroyed and combat is ended.
			DisableHitControllers();
			
			// Kill enemy, kill spell
			GameObject.Destroy(_enemy.gameObject);
			CombatSystem.GetInstance().CombatEnded(false);

			// handle this here so that there is no need to introduce a new mechanic
			GameStateManager.GetInstance().EndCombat();
			return true;
		}

		// Other UI events are reported as not handled.
		return false;
	}
		
	public bool HandleGestureEvent(GestureEvent e)
	{
		if (!_attackBeingMade)
		{
			// don't flick, don't go to the effects box!
			return false;
		}

		switch(e.GetEventType())
		{
			case GestureEventType.FlickLeft:
				Debug.Log("Flick left!");
				
				// Both flick directions dodge the player and announce Dodged to listeners.
				_player.Dodge(DodgeDirection.Left);
				
				GameCombatEvent combatEvent = CombatSystem.GetInstance().GetNextCombatEvent();
				combatEvent.Init(CombatEventType.Dodged);
				NotifyListeners(combatEvent);
				return true;
				
			case GestureEventType.FlickRight:
				Debug.Log("Flick right!");
				
				_player.Dodge(DodgeDirection.Right);
				
				GameCombatEvent combatEvent2 = CombatSystem.GetInstance().GetNextCombatEvent();
				combatEvent2.Init(CombatEventType.Dodged);
				NotifyListeners(combatEvent2);
				return true;
		}
		
		return false;
	}
}
