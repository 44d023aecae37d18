/*
 * Scatters flying swarm members in a box behind the combat area. Each then makes a delayed move to
 * a depth near zero, and its attack is aimed at a random point around the screen centre.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Swarm/Shapes/Flying Shape")]
public class FlyingAnimalsShape : ISwarmShape 
{
	public float _baseSpawnDelayTime;
	public float _spawnDelayVariation;
	
	public float _attackLevelVariation;

	public override void PositionSwarmObjects (List<SwarmCharacterController> swarmObjects)
	{
		foreach (SwarmCharacterController swarmObject in swarmObjects)
		{
			PositionSwarmObject (swarmObject);
		}
	}
	
	public override void PositionSwarmObject (SwarmCharacterController swarmObject)
	{
		// Random.Range with int arguments excludes the upper bound, so depth is -6, -7, -8 or -9;
		// x spans -3 to 3 and y spans 0 to 4.
		swarmObject.gameObject.transform.position = new Vector3(-3 + Random.value * 6, 
																Random.value * 4,
																-1 * Random.Range(3*2, 5*2));
	}
	
	public override void PrepareSwarmObjectToAttack(SwarmCharacterController swarmObject)
	{
		ISwarmMove mover = swarmObject.gameObject.GetComponent<ISwarmMove>();
		ISwarmAttack attacker = swarmObject.gameObject.GetComponent<ISwarmAttack>();
		
		mover._moveDelay = _baseSpawnDelayTime + Random.value * _spawnDelayVariation;
		
		Vector3 targetAttackPosition = swarmObject.gameObject.transform.position;
		targetAttackPosition.z = 0.0f - (Random.value * _attackLevelVariation);
		mover.SetTargetPosition(targetAttackPosition); // move slightly horizotnally from original position
		
		GameObject cam = GameObject.FindGameObjectWithTag("MainCombatCamera");
		Camera combatCam = cam.GetComponent<Camera>();
		// Each coordinate is 0.5 plus the difference of two random halves. It ranges from 0 to 1
		// but lands most often near 0.5, then is scaled to pixels and unprojected one unit in
		// front of the camera.
		Vector2 relativeTargetPosition = new Vector2((0.5f + (Random.value * 0.5f) - (Random.value * 0.5f)), 
													 (0.5f + (Random.value * 0.5f) - (Random.value * 0.5f)) );
		
		Vector3 combatTargetPosition = combatCam.ScreenToWorldPoint(new Vector3(relativeTargetPosition.x* Screen.width, 
																				relativeTargetPosition.y * Screen.height, 
																				1.0f));
		
		attacker.SetTargetPosition(combatTargetPosition);
		mover.StartMove();
	}
}
