/*
 * Spawns an ice block from a prefab at this object's position on each switch enter or toggle,
 * launching it along launchDirection with _timeToMelt. Each spawner keeps at most one block,
 * destroying the previous one first.
 */
using UnityEngine;

public class IceBlockSpawner : InteractableObject {

	public enum LaunchDirection { NORTH, SOUTH, EAST, WEST};
	
	public LaunchDirection launchDirection;
	public GameObject _iceBlockPrefab;
	IceBlock _currentBlock;
	
	public float _timeToMelt;

	public override bool onSwitchEnter()
	{
		spawnBlock();
		return true;
	}
	
	public override bool onSwitchToggle()
	{
		spawnBlock();
		return true;
	}
	
	void spawnBlock()
	{
		// Once the previous block has melted and been destroyed, _currentBlock compares equal to
		// null and this Destroy is skipped.
		if(_currentBlock != null)
		{
			Object.Destroy(_currentBlock.gameObject);
		}

		Vector3 direction = Vector3.zero;
		switch(launchDirection)
		{
			case LaunchDirection.NORTH:
				direction = Vector3.forward;
				break;
			case LaunchDirection.SOUTH:
				direction = Vector3.back;
				break;
			case LaunchDirection.EAST:
				direction = Vector3.right;
				break;
			case LaunchDirection.WEST:
				direction = Vector3.left;
				break;
		}
		
		GameObject tempBlock = (GameObject)Instantiate(_iceBlockPrefab, transform.position, Quaternion.identity);
		_currentBlock = tempBlock.GetComponent<IceBlock>();
		_currentBlock.spawnBlock(direction, _timeToMelt);
	}
}
