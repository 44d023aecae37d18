/*
 * Spawns swarm insects on one of four walls around the combat area, chosen at random for each
 * insect, and remembers each insect's wall in _swarmToArea. PrepareSwarmObjectToAttack reads that
 * wall to choose the depth the insect moves to, then aims its attack at a random point around the
 * screen centre. PositionSwarmObjects must run first, because it creates the dictionary the other
 * two methods use.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Swarm/Shapes/Wall Insects Shape")]
public class WalledInsectsShape : ISwarmShape 
{
	public float _baseSpawnDelayTime;
	public float _spawnDelayVariation;
	
	public float _attackLevelVariation;
	
	/// <summary>
	/// Filled by PositionSwarmObject and read by PrepareSwarmObjectToAttack. An insect not
	/// positioned through this instance throws KeyNotFoundException on that read.
	/// </summary>
	private Dictionary<SwarmCharacterController, int> _swarmToArea;
	
	public override void PositionSwarmObjects (List<SwarmCharacterController> swarmObjects)
	{
		// A fresh dictionary for each call; Add throws if the list holds the same insect twice.
		_swarmToArea = new Dictionary<SwarmCharacterController, int>();
		
		foreach (SwarmCharacterController swarmObject in swarmObjects)
		{
			PositionSwarmObject (swarmObject);
		}
	}
	
	public override void PositionSwarmObject (SwarmCharacterController swarmObject)
	{
		// Integer Random.Range excludes its upper bound. That gives walls 0 to 3, horizontal top
		// and bottom positions from -4 to 4, and depths of 4 to 7, negated.
		int wallIndex = Random.Range(0,4);
		_swarmToArea.Add(swarmObject, wallIndex);
		switch (wallIndex)
		{
		case 0: // right - pi/2 z rotation
				swarmObject.gameObject.transform.position = new Vector3(4, 
																		Random.value * 3.5f,
																		-1 * Random.Range(2*2, 4*2));
				swarmObject.gameObject.transform.eulerAngles = new Vector3(0,0,90);
			break;
		case 1: // left - - pi/2 z rotation
				swarmObject.gameObject.transform.position = new Vector3(-4, 
																		Random.value * 3.5f,
																		-1 * Random.Range(2*2, 4*2));
				swarmObject.gameObject.transform.eulerAngles = new Vector3(0,0,-90);
			break;
		case 2: // top - pi z rotation
				swarmObject.gameObject.transform.position = new Vector3(Random.Range(-4,5), //horizontal position
																		3.94f,
																		-1 * Random.Range(2*2, 4*2)); // depth to spawn in
				swarmObject.gameObject.transform.eulerAngles = new Vector3(0,0,-180);
			break;
		case 3: // bottom - 2*pi (or zero) z rotation
				// The bottom wall keeps whatever rotation the object already has.
				swarmObject.gameObject.transform.position = new Vector3(Random.Range(-4,5), //horizontal position
																		0.0f,
																		-1 * Random.Range(2*2, 4*2)); // depth to spawn in
			break;
		}
	}
	
	public override void PrepareSwarmObjectToAttack(SwarmCharacterController swarmObject)
	{
		ISwarmMove mover = swarmObject.gameObject.GetComponent<ISwarmMove>();
		ISwarmAttack attacker = swarmObject.gameObject.GetComponent<ISwarmAttack>();
		mover._moveDelay = _baseSpawnDelayTime + Random.value * _spawnDelayVariation;
		
		Vector3 targetAttackPosition = swarmObject.gameObject.transform.position;
		int areaNumber = _swarmToArea[swarmObject];
		switch (areaNumber)
		{
		case 0: // right, attack to left
			// Side-wall insects move to depth -2, top-wall insects to -3 and bottom-wall insects
			// to 0. Each depth is pushed further negative by up to _attackLevelVariation.
			targetAttackPosition.z = -2.0f - (Random.value * _attackLevelVariation);
			break;
		case 1: // left, attack to right
			targetAttackPosition.z = -2.0f - (Random.value * _attackLevelVariation);
			break;
		case 2: // top, attack to bottom
			targetAttackPosition.z = -3.0f - (Random.value * _attackLevelVariation);
			break;
		case 3: // bottom, attack to top
			targetAttackPosition.z = 0.0f - (Random.value * _attackLevelVariation);
			break;
		}
		
		mover.SetTargetPosition(targetAttackPosition); // move slightly horizotnally from original position
		
		GameObject cam = GameObject.FindGameObjectWithTag("MainCombatCamera");
		Camera combatCam = cam.GetComponent<Camera>();
		Vector2 relativeTargetPosition = new Vector2((0.5f + (Random.value * 0.5f) - (Random.value * 0.5f)), 
													 (0.5f + (Random.value * 0.5f) - (Random.value * 0.5f)) );
		
		Vector3 combatTargetPosition = combatCam.ScreenToWorldPoint(new Vector3(relativeTargetPosition.x * Screen.width, 
																				relativeTargetPosition.y * Screen.height, 
																				1.0f));
		
		attacker.SetTargetPosition(combatTargetPosition);
		mover.StartMove();
	}	
}
