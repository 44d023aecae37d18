/*
 * Runs the player's side of a fight from a first-person view. It spawns a combat camera on an
 * animated camera rig, builds full-screen damage and stun overlays, and tracks a spree count,
 * reported as the rage level, next to a clamped _rageLevel value. While a dodge clip plays, hits
 * are dodged outright; once it ends, a hit that lands before ResetAttackData clears _didDodge
 * deals double damage. Hits, blocks and mistakes change rage and show combat icons.
 * DeinitializeForCombat destroys the camera and overlays that InitializeForCombat created.
 */
using System;
using UnityEngine;

[AddComponentMenu("Combat/Characters/Player")]
[RequireComponent(typeof(PlayerData))]
public class PlayerCombatController : CharacterCombatController
{
	public override void InitializeForCombat()
	{	
		DoInit();
		InitializeBaseCharacter();
		
		transform.localScale = new Vector3(1, 1, 1);
		transform.eulerAngles = new Vector3(0, 180, 0);
		transform.position = new Vector3(0, 0, 5);
		
		GameObject cameraObject = (GameObject) Instantiate(AssetLoader.Load("Cameras/CombatCamera", typeof(GameObject)));
		_combatCamera = cameraObject.GetComponent<Camera>();
		// Gives the combat camera the same screen rectangle as the UI camera.
		_combatCamera.rect = UICamera.GetInstance().GetCameraRectangle();
		
		_cameraRig = transform.Find("cameraModel");
		_cameraRig.transform.position = new Vector3(0, 0, 4.25f);
		_cameraRig.transform.eulerAngles = new Vector3(0, 0, 0);
		
		Transform cameraAttachPoint = _cameraRig.Find("camera:curve_base/camera:rig_base/camera:rig_1/camera:rig_2/camera:rig_attachpoint");
		// The camera sits at the attach point's origin with its rotation. The rig is then turned
		// 180 degrees, and the parented camera turns with it.
		_combatCamera.transform.parent = cameraAttachPoint;
		_combatCamera.transform.localPosition = Vector3.zero;
		_combatCamera.transform.eulerAngles = cameraAttachPoint.eulerAngles;
		_cameraRig.transform.eulerAngles = new Vector3(0, 180, 0);
		
		// Must come after _cameraRig is found, because it plays the idle clip on the rig.
		SetFightingBoss(false);

		UI3DIcon damageOverlay = UI3DIcon.Create3DIcon("smear");
		damageOverlay.SetToFullScreen(1.0f);
		_damageOverlay = damageOverlay.gameObject.AddComponent<LifetimeEffect>();
		// With a lifetime of zero and no destruction when finished, each overlay stays hidden and
		// can be shown again many times through SetLifetime.
		_damageOverlay._killWhenFinished = false;
		_damageOverlay._lifeTime = 0.0f;
		damageOverlay.gameObject.name = "PlayerSmearOverlay";
		
		UI3DIcon stunOverlay = UI3DIcon.Create3DIcon("stunned");
		stunOverlay.SetToFullScreen(1.0f);
		_stunOverlay = stunOverlay.gameObject.AddComponent<LifetimeEffect>();
		_stunOverlay._killWhenFinished = false;
		_stunOverlay._lifeTime = 0.0f;
		stunOverlay.gameObject.name = "PlayerStunOverlay";
		
		damageOverlay.Hide();
		stunOverlay.Hide();
		
		// Spree counts start at 1, the same value DecreaseRage resets to.
		_currentSpree = 1;
		_tookDamage = false;
	}
	
	public override void DeinitializeForCombat()
	{	
		Destroy(_combatCamera.gameObject);	
		_combatCamera = null;
		
		if (_damageOverlay)
		{
			Destroy(_damageOverlay.gameObject);
		}
		
		if (_stunOverlay)
		{
			Destroy(_stunOverlay.gameObject);
		}
	}
	
	public void SetFightingBoss(bool isBoss)
	{
		if (isBoss)
		{
			_idleName = "idle_boss";
			_dodgeRightName = "dodge_right_boss";
			_dodgeLeftName = "dodge_left_boss";
		}
		else
		{
			_idleName = "idle";
			_dodgeRightName = "dodge_right";
			_dodgeLeftName = "dodge_left";			
		}
		
		_cameraRig.animation.Play(_idleName);
	}

	protected override void DoCombatUpdate()
	{
		if (_isDodging)
		{
			// The dodge ends only when neither dodge clip is playing.
			if (!_cameraRig.animation.IsPlaying(_dodgeLeftName) &&
				!_cameraRig.animation.IsPlaying(_dodgeRightName))
			{
				_isDodging = false;
			}
		}
	}
	
	public override void ResetAttackData()
	{
		_didDodge = false;
	}
	
	public Camera GetCombatCamera()
	{
		return _combatCamera;
	}

	public void AddSuccess()
	{
		_currentSpree++;
		// Example: if GetMaxSprees returns 5, a spree already at 5 stays at 5 but still shows a
		// progression icon.
		if (_currentSpree > CombatSystem.GetMaxSprees())
		{
			_currentSpree = CombatSystem.GetMaxSprees();
		}
		CombatDecals.CreateProgressionIcon(_currentSpree);
		UpdateRage();
	}
	
	public int GetSpree()
	{
		return _currentSpree;
	}
	
	public void SetSpree(int spree)
	{
		_currentSpree = spree;
		if (_currentSpree > CombatSystem.GetMaxSprees())
		{
			_currentSpree = CombatSystem.GetMaxSprees();
		}		
		UpdateRage();		
	}
	
	
	public override bool CanDefend()
	{
		return !IsStunned();
	}
	
	public int GetRageLevel()
	{
		// The reported rage level is the spree count, not _rageLevel.
		return _currentSpree;
	}
	
	void ClampRage()
	{
		if (_rageLevel > 1.0f)
			_rageLevel = 1.0f;
		
		if (_rageLevel < 0.0f)
			_rageLevel = 0.0f;
	}
	
	void UpdateRage()
	{
		CharacterEvent e = ScriptableObject.CreateInstance<CharacterEvent>();
		e.Init(CharacterEventType.RageChanged);
		CharacterData data = GetCharacterData();
		e.SetSource(data);
		e.SetTarget(this);
		// Listeners on the character data receive the spree count as the event object.
		e.SetObject(GetRageLevel());
		data.NotifyListeners(e, true);
	}
	
	void IncreaseRage(float increase)
	{
		_rageLevel += increase;
	}
	
	void DecreaseRage(float decrease)
	{
		// Full rage empties completely; otherwise the decrease is subtracted. In both cases the
		// spree drops back to 1.
		if (_rageLevel >= 1.0f)
		{
			_rageLevel = 0.0f;
		}
		else
		{
			_rageLevel -= decrease;
		}
		
		_currentSpree = 1;
		UpdateRage();
	}
	
	protected override void DoDealDamage(float damage)
	{
		IncreaseRage(_rageLevelPerHit);
		ClampRage();
	}
	
	protected override void DoWin()
	{
		UI3DIcon victoryIcon = CombatDecals.CreateCombatIcon("victory", 1.0f);
		
		// Perfect means no hit reached the damage step since combat began; dodged or negated hits
		// do not count.
		if (!_tookDamage)
		{
			UI3DIcon perfectIcon = CombatDecals.CreateCombatIcon("perfect", 1.0f);
			if (perfectIcon!=null)
			{
				perfectIcon.SetRelativeScreenPosition(new Vector2(0.25f, 0.75f));
				victoryIcon.SetRelativeScreenPosition(new Vector2(0.75f, 0.75f));
			}
		}
		else
		{
			if (victoryIcon != null)
				victoryIcon.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f));
		}
	}
	
	protected override void DoLose()
	{
		UI3DIcon defeatIcon = CombatDecals.CreateCombatIcon("defeat", 2.0f);		
		if (defeatIcon != null)
			defeatIcon.SetRelativeScreenPosition(new Vector2(0.5f, 0.5f));
	}

	protected override bool DoTakeDamage(ref float damageTaken)
	{		
		// A hit during the dodge animation does no damage and reports false to TakeDamage.
		if (_isDodging)
		{
			CombatDecals.CreateDodgeIcon();
			return false;
		}
		
		if (_didDodge)
		{
			// Dodging and then being hit afterwards doubles the damage until ResetAttackData
			// clears _didDodge.
			damageTaken = damageTaken * 2.0f;
		}
		
		if (GetCharacterData().HasAbilityOfType(PassiveAbilityType.NegateDamagePerc))
		{
			float percentNegated = 0.0f;
			System.Collections.Generic.List<PassiveAbility> negateAbilities = GetCharacterData().GetPassiveAbilitiesOfType(PassiveAbilityType.NegateDamagePerc);
			
			foreach (PassiveAbility ability in negateAbilities)
			{
				percentNegated += ability._value;
			}
		
			// The summed values act as a probability. Example: two abilities of 0.1 give 0.2, so a
			// Random.value at or below 0.2 cancels the hit; a sum of 1 or more always cancels.
			if (percentNegated != 0.0f && UnityEngine.Random.value <= percentNegated)
			{
				CombatDecals.CreateLuckyIcon();
				return false;
			}	
		}
		
		_tookDamage = true;
		DecreaseRage(_rageLevelPerHit);
		ClampRage();
		
		_damageOverlay.SetLifetime(0.750f);
		
		// On a killing blow the rig crossfades to idle instead of playing the damage clip.
		if (GetCharacterData().GetHealth() - damageTaken <= 0)
		{
			_cameraRig.animation.CrossFade(_idleName);
		}
		else
		{
			_cameraRig.animation.Play("damage_1");
			_cameraRig.animation.CrossFadeQueued(_idleName);
		}
			
		CombatDecals.CreateRandomHurtIcon();
		
		return true;
	}
		
	protected override void DoMakeMistake()
	{
		DecreaseRage(_rageLevelPerHit);
		ClampRage();
		
		CombatDecals.CreateRandomMistakeIcon();
	}
	
	protected override void DoBeBlocked()
	{
		DecreaseRage(_rageLevelPerHit);
		ClampRage();
		// Being blocked stuns the player as well as costing rage.
		Stun();
		
		CombatDecals.CreateRandomMistakeIcon();
	}
	
	protected override void DoBlock()
	{
		IncreaseRage(_rageLevelPerHit);
		ClampRage();
		
		CombatDecals.CreateRandomBlockIcon();
	}
	
	protected override void DoStun()
	{
		// The four-second stun and the stun overlay last the same time.
		_stunTimeRemaining = 4.0f;
		_stunOverlay.SetLifetime(4.0f);
	}

	protected override void DoUnstun()
	{
		_stunOverlay.SetLifetime(0.0f);
	}
	
	public void Dodge(DodgeDirection direction)
	{
		// Another dodge cannot start until the current one ends. A direction without a case sets
		// the flags but plays no clip, and DoCombatUpdate then clears _isDodging.
		if (_isDodging)
			return;
		
		_isDodging = true;
		_didDodge = true;
		switch (direction)
		{
		case DodgeDirection.Left:
			_cameraRig.animation.Play(_dodgeLeftName);
			_cameraRig.animation.CrossFadeQueued(_idleName);
			break;
		case DodgeDirection.Right:
			_cameraRig.animation.Play(_dodgeRightName);
			_cameraRig.animation.CrossFadeQueued(_idleName);
			break;
		}
	}
	
	public float _rageLevel;
	public float _rageLevelPerHit;
	public float _rageLevelPerGesture;
	private LifetimeEffect _damageOverlay;
	private LifetimeEffect _stunOverlay;
	int _currentSpree;
	public bool _tookDamage;
	Transform _cameraRig;
	Camera _combatCamera;
	bool _isDodging;
	bool _didDodge;		
	private string _idleName;
	private string _dodgeRightName;
	private string _dodgeLeftName;
}
