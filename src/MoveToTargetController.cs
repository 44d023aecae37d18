/*
 * Moves a swarm member straight toward its target at a velocity fixed in DoStartMove. The velocity
 * is distance over _arrivalTime, or _moveSpeed along the direction when _arrivalTime is 0.
 */
using UnityEngine;

[AddComponentMenu("Combat/Swarm/Movers/Move To Target")]
[RequireComponent(typeof(SwarmCharacterController))]
public class MoveToTargetController : ISwarmMove 
{
	public float _arrivalTime;
	public float _moveSpeed;
	
	private Vector3 _velocity;
	
	protected override void DoStartMove ()
	{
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
	}
	
	protected override void DoMove ()
	{
		gameObject.transform.position += (_velocity * Time.deltaTime);
	}	
	
}
