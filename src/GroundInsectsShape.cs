/*
 * Places ground insects on a flat disc and sends each to depth -0.5 after a random delay of up to
 * one second. Each then attacks a point in the middle of the screen.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Swarm/Shapes/Ground Insects Shape")]
public class GroundInsectsShape : ISwarmShape 
{
	public override void PositionSwarmObjects (List<SwarmCharacterController> swarmObjects)
	{
		foreach (SwarmCharacterController swarmObject in swarmObjects)
		{
			PositionSwarmObject (swarmObject);
		}
	}
	
	public override void PositionSwarmObject (SwarmCharacterController swarmObject)
	{
		// A point in the unit circle, scaled to radius 2 and laid on the ground plane at y 0
		// around z -10.
		Vector2 groundPosition = Random.insideUnitCircle;
		groundPosition *= 2.0f;
		swarmObject.gameObject.transform.position = new Vector3(groundPosition.x, 
																0.0f,
																(groundPosition.y - 10.0f) );
	}
	
	public override void PrepareSwarmObjectToAttack(SwarmCharacterController swarmObject)
	{
		ISwarmMove mover = swarmObject.gameObject.GetComponent<ISwarmMove>();
		ISwarmAttack attacker = swarmObject.gameObject.GetComponent<ISwarmAttack>();
		mover._moveDelay = Random.value;
		
		Vector3 targetAttackPosition = swarmObject.gameObject.transform.position;
		targetAttackPosition.z = -0.5f;
		mover.SetTargetPosition(targetAttackPosition); // move slightly horizotnally from original position
		

		GameObject cam = GameObject.FindGameObjectWithTag("MainCombatCamera");
		Camera combatCam = cam.GetComponent<Camera>();
		// These steps map the unit circle into screen fractions from 0.25 to 0.75. For example,
		// (0,0) becomes (1,1), then (0.25,0.25), then the centre (0.5,0.5); the edge point (1,0)
		// ends at (0.75,0.5).
		Vector2 combatTargetPosition = Random.insideUnitCircle;
		combatTargetPosition.x++;
		combatTargetPosition.y++;
		combatTargetPosition *= 0.25f;
		combatTargetPosition.x += 0.25f;
		combatTargetPosition.y += 0.25f;
		
		attacker.SetTargetPosition(combatCam.ScreenToWorldPoint(new Vector3  (combatTargetPosition.x * Screen.width, 
																				combatTargetPosition.y * Screen.height, 
		                                                      					1.0f)));
		
		mover.StartMove();
	}	
	
}
