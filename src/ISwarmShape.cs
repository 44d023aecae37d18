/*
 * Base component for swarm formations. It offers three virtual hooks, all empty here: place a list
 * of swarm characters, place one, and ready one to attack.
 */
using UnityEngine;

public class ISwarmShape : MonoBehaviour
{
	public virtual void PositionSwarmObjects(System.Collections.Generic.List<SwarmCharacterController> swarmObjects)
	{
	}
	
	public virtual void PositionSwarmObject(SwarmCharacterController swarmObject)
	{
	}
	
	public virtual void PrepareSwarmObjectToAttack(SwarmCharacterController swarmObject)
	{
	}
}
