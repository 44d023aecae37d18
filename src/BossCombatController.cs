/*
 * Runs a boss fighter in combat on top of the shared combat controller. Its health is staged
 * through a list of transformation thresholds read from BossData, and incoming damage is cut so
 * that a hit takes health down to 5 and no further. A flame particle effect is parented to a model
 * hotspot and switched on or off by PlayFire and HideFire. CanTransform, DoTransformation and
 * ReverseTransformation all read and move _currentTransformation and _nextTransformLevel, which
 * InitializeForCombat must set first.
 */
using UnityEngine;

[AddComponentMenu("Combat/Characters/Boss")]
[RequireComponent(typeof(BossData))]
public class BossCombatController : CharacterCombatController
{
	public override void InitializeForCombat()
	{
		_bossData = gameObject.GetComponent<BossData>();
		DoInit();
		InitializeBaseCharacter();
		GetCharacterData().InitializeCharacter();
		_currentTransformation = 0;
		// Starts at the first threshold, so BossData must list at least one transformation level.
		_nextTransformLevel = _bossData._transformLevels[_currentTransformation];		
		// The flame effect is created once at this hotspot and parented to it so it follows the
		// model; PlayFire and HideFire find it again by the same path.
		Transform attacher = transform.FindChild("model/model:hotspots/model:Flame_attach_node");
		GameObject fireEffect = (GameObject)Instantiate(AssetLoader.Load("Effects/Dragon_fire", typeof(GameObject)), attacher.position, attacher.rotation);
		fireEffect.transform.parent = attacher;
	}
	
	protected override bool CanDoAttack()
	{
		// An attack may start only when no clip is playing or when the idle clip is playing.
		return !GetAnimator().isPlaying || GetAnimator().IsPlaying("idle");
	}
	
	public void PlayIdleAfter()
	{
		GetAnimator().CrossFadeQueued("idle");
	}
	
	protected override void DoDie()
	{
		// Death sets health to zero directly, with no death animation.
		GetCharacterData().SetHealth(0.0f);
	}

	protected override bool DoTakeDamage(ref float damageTaken)
	{
		// Example: health 20 and damage 30 gives 20 - 30 = -10, which is at most 5, so the damage
		// becomes 20 - 5 = 15 and RemoveHealth leaves the boss at 5.
		if (GetCharacterData().GetHealth() - damageTaken <= 5.0f)
		{
			damageTaken = GetCharacterData().GetHealth() - 5.0f;
		}
		
		GetAnimator().CrossFade("hurt");
		PlayIdleAfter();		
		return true;
	}

	protected override void DoDealDamage(float damage)
	{
	}
	
	protected override void DoBeBlocked()
	{
		GetAnimator().CrossFade("idle");
		PlayIdleAfter();
	}
	
	protected override void DoBlock()
	{
		if (IsStunned())
			return;
	}
	
	protected override void DoWin()
	{
		GetAnimator().CrossFade("win");
	}
	
	protected override void DoStun()
	{
	}
	
	protected override void DoUnstun()
	{
		GetAnimator().CrossFade("idle");
		audio.Stop();
	}
	
	public override bool CanDie()
	{
		// Besides zero health, every transformation must be used up: with two levels,
		// _currentTransformation must have reached 2.
		return _currentTransformation >= _bossData.GetNumberTransformations() && _bossData.GetHealth() <= 0.0f && !IsDead();
	}
	
	public int GetNumberTransformations()
	{
		return _bossData.GetNumberTransformations();
	}
	
	public bool CanTransform()
	{
		// Example: levels [60, 30], health 55 and _currentTransformation 0 give 55 <= 60 and 0 <
		// 2, so the boss may transform.
		return _bossData.GetHealth() <= _nextTransformLevel && _currentTransformation < GetNumberTransformations();
	}
	
	public int GetCurrentTransformation()
	{
		return _currentTransformation;
	}
	
	public void ReverseTransformation()
	{
		// Steps back one stage and never goes below stage 0.
		--_currentTransformation;
		if (_currentTransformation < 0)
		{
			_currentTransformation = 0;
		}

		if (_currentTransformation < _bossData.GetNumberTransformations())
		{
			_nextTransformLevel = _bossData._transformLevels[_currentTransformation];
			// Before the first transformation level lies full health.
			float prevTransformLevel = _currentTransformation > 0 ? _bossData._transformLevels[_currentTransformation-1] : _bossData.GetMaxHealth();
			// Puts health halfway between this threshold and the one above it. Example: levels
			// [60, 30] stepping back from 2 to 1 gives 30 + (60 - 30) * 0.5 = 45; at stage 0 with
			// max health 100 it gives 60 + 40 * 0.5 = 80.
			_bossData.SetHealth( _nextTransformLevel + (prevTransformLevel - _nextTransformLevel )*0.5f);
		}
	}
	
	public void DoTransformation()
	{
		++_currentTransformation;
		// After the last stage _nextTransformLevel keeps its old value, and CanTransform turns
		// false because the stage count is reached.
		if (_currentTransformation < _bossData.GetNumberTransformations())
		{
			_nextTransformLevel = _bossData._transformLevels[_currentTransformation];
		}
	}
	
	public void PlayFire()
	{
		Transform attacher = transform.FindChild("model/model:hotspots/model:Flame_attach_node");
		// A model without the hotspot leaves the flame untouched.
		if (attacher!=null)
		{
			ParticleEmitter [] emitters = attacher.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter emitter in emitters)
				emitter.emit = true;
		}
	}
	
	public void HideFire()
	{
		Transform attacher = transform.FindChild("model/model:hotspots/model:Flame_attach_node");
		if (attacher!=null)
		{
			ParticleEmitter [] emitters = attacher.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter emitter in emitters)
				emitter.emit = false;
		}		
	}
	
	BossData _bossData;
	int _currentTransformation;
	float _nextTransformLevel;
	public float _armorRating;
	public float _weaponRating;		
}
