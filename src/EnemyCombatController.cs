/*
 * Plays an ordinary enemy's combat reactions through named animation clips and resets its
 * transform to the origin, with unit scale, when combat starts. A hit worth at least a tenth of
 * maximum health stuns it for four seconds, which the base CombatUpdate counts down. Smaller hits
 * play the hurt clip and queue idle after it.
 */
using UnityEngine;

[AddComponentMenu("Combat/Characters/Enemy")]
[RequireComponent(typeof(EnemyData))]
public class EnemyCombatController : CharacterCombatController
{
	public override void InitializeForCombat()
	{
		DoInit();
		InitializeBaseCharacter();
		transform.position = new Vector3(0, 0, 0);
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3(1, 1, 1);
	}
		
	protected override bool CanDoAttack()
	{
		return !GetAnimator().isPlaying || GetAnimator().IsPlaying("idle");
	}
	
	public void PlayIdleAfter()
	{
		GetAnimator().CrossFadeQueued("idle");
	}
	
	protected override void DoDie()
	{
		GetAnimator().CrossFade("die");
	}

	protected override bool DoTakeDamage(ref float damageTaken)
	{		
		if (!IsStunned() )
		{
			float percentOfHealthRemoved = damageTaken/GetCharacterData().GetMaxHealth();

			// Example: with max health 200, a hit of 20 gives 0.1 and stuns; a hit of 19 gives
			// 0.095 and only plays the hurt clip.
			if (percentOfHealthRemoved >= 0.1f)
			{
				Stun();
			}
			else
			{
				GetAnimator().CrossFade("hurt");
				PlayIdleAfter();
			}
		}
		else
		{
			GetAnimator().CrossFade("hurt");
			GetAnimator().CrossFadeQueued("stun");
		}
		
		return true;
	}

	protected override void DoDealDamage(float damage)
	{
	}
	
	protected override void DoBeBlocked()
	{
		GetAnimator().CrossFade("blocked");
		PlayIdleAfter();
	}
	
	protected override void DoBlock()
	{
		// A stunned enemy plays no block animation, although the base Block has already played its
		// sound.
		if (IsStunned())
			return;
		
		GetAnimator().CrossFade("block");
		PlayIdleAfter();
	}
	
	protected override void DoWin()
	{
		GetAnimator().CrossFade("win");
	}
	
	protected override void DoStun()
	{
		GetAnimator().CrossFade("stun");
		// The base CombatUpdate counts this down and calls DoUnstun when it reaches zero.
		_stunTimeRemaining = 4.0f;
	}
	
	protected override void DoUnstun()
	{
		GetAnimator().CrossFade("idle");
		audio.Stop();
	}
	
	public float _armorRating;
	public float _weaponRating;	
	public EnemyCombatType _combatType;
}
