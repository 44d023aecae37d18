/*
 * One member of an enemy swarm. Spawn caches its ISwarmMove and ISwarmAttack components, and
 * CombatUpdate then runs whichever of them is enabled until Kill disables both. Kill plays the die
 * clip and adds components that destroy the object after the clip length and drop it to ground
 * level. Spawn must run before CombatUpdate, because CombatUpdate uses the cached components
 * without null checks.
 */
using UnityEngine;

[AddComponentMenu("Combat/Characters/Swarm Character")]
public class SwarmCharacterController : BaseCharacterController
{
	public bool IsCritical()
	{
		return _isCritical;
	}
	
	public void SetCritical(bool critical)
	{
		_isCritical = critical;
	}
	
	public bool IsReadyToAttack()
	{
		return _isReadyToAttack;
	}
	
	public void SetIsReadyToAttack(bool ready)
	{
		_isReadyToAttack = ready;
	}
	
	public void Spawn()
	{
		_mover = gameObject.GetComponent<ISwarmMove>();
		_attacker = gameObject.GetComponent<ISwarmAttack>();
		
		if (GetAnimator())
		{
			// The spawn clip plays only if the animation has one.
			AnimationState spawnState = GetAnimator()["spawn"];
			
			if (spawnState != null)
				GetAnimator().Play("spawn");
		}
	}
	
	public void DoMove()
	{
		if (GetAnimator())
		{
			// Walk is queued, so a clip already playing, such as spawn or attack, finishes first.
			GetAnimator().PlayQueued("walk");
		}
	}
	
	public void DoAttack()
	{
		if (GetAnimator())
		{
			GetAnimator().Play("attack");
		}
		
		// Each attack adds a new glow effect parented to the hotspot.
		GameObject effectPrefab = (GameObject)Instantiate(AssetLoader.Load("Effects/bug_glow", typeof(GameObject)));
		Transform effectAttachPoint = transform.Find("model/model:hotspots/model:hotspot_1");
		effectPrefab.transform.parent = effectAttachPoint;
		effectPrefab.transform.localPosition = Vector3.zero;
	}
	
	public void CombatUpdate()
	{
		if (IsDead())
			return;
		
		if (_mover.enabled)
			_mover.MoveUpdate();
		
		if (_attacker.enabled)
			_attacker.AttackUpdate();
	}
	
	public void Kill()
	{
		if (_mover)
			_mover.enabled = false;
		
		if (_attacker)
			_attacker.enabled = false;
		
		_isDead = true;
		
		// Without an animator, the object is removed after one second.
		float lifetime = 1.0f;
		
		if (GetAnimator())
		{
			GetAnimator().Play("die");
			lifetime = GetAnimator().GetClip("die").length;
		}
		
		ObjectLifetime lifetimeEffect = gameObject.AddComponent<ObjectLifetime>();
		lifetimeEffect.SetLifetime(lifetime);
		lifetimeEffect._killWhenFinished = true;
		
		FallToGroundLevel fallEffect = gameObject.AddComponent<FallToGroundLevel>();
		fallEffect._fallRate = 10.0f;
	}
	
	public bool IsDead()
	{
		return _isDead;
	}
	
	protected override void DoInit()
	{
		_isDead = false;
		_isReadyToAttack = false;
	}
	
	public const float Z_PLANE_TO_KILL = 1.5f;

	private bool _isReadyToAttack;
	private bool _isDead;
	private bool _isCritical;
	
	private ISwarmMove _mover;
	private ISwarmAttack _attacker;
}
