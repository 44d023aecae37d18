/*
 * Moves a swarm member in a straight line toward its attack target at a fixed velocity. When the
 * attack starts, it can also add a rotation component.
 */
using UnityEngine;

[AddComponentMenu("Combat/Swarm/Attacks/Move To Target")]
[RequireComponent(typeof(SwarmCharacterController))]
public class MoveToTargetAttacker : ISwarmAttack 
{
	private SwarmCharacterController _swarmObject;
	
	public float _arrivalTime;
	public float _moveSpeed;
	
	private Vector3 _velocity;
	private bool _isAttacking;
	
	public Vector3 _desiredRotation;
    public float _rotationRate;
	
	protected override void DoStartAttack ()
	{
		_swarmObject = gameObject.GetComponent<SwarmCharacterController>();
		_isAttacking = false;
		if(_rotationRate != 0)
		{
			RotateToFaceDirection rotater = _swarmObject.gameObject.AddComponent<RotateToFaceDirection>();
			// With no z rotation set and the object already at 180 degrees or more, 360 is used
			// instead of 0. The field itself is changed, so later attacks keep that value.
			if(_desiredRotation.z == 0)
			{
				if(_swarmObject.gameObject.transform.eulerAngles.z >= 180)
				{
					_desiredRotation.z = 360;
				}
			}
			
			rotater._desiredRotation = _desiredRotation;
			rotater._rotateRate = _rotationRate;
		}
	}
	
	protected override void DoAttack ()
	{
		if (!_isAttacking) // we're attacking now
		{
			// Velocity is fixed on the first DoAttack call. A target 6 units away with
			// _arrivalTime 2 gives 3 units per second; with _arrivalTime 0, _moveSpeed sets the
			// speed.
			_velocity = _targetPosition - gameObject.transform.position;
			if(_arrivalTime != 0)
			{
				_velocity /= _arrivalTime;
			}
			else
			{
				_velocity.Normalize();
				_velocity *= _moveSpeed;
			}
			_isAttacking = true;
		}

		gameObject.transform.position += (_velocity * Time.deltaTime);
	}
	
}
