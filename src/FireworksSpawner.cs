/*
 * A switch-driven launcher for a box of fireworks. Entering or toggling the switch replaces any
 * existing box with a new one, which is launched in the configured compass direction with the
 * configured fuse.
 */
using UnityEngine;

public class FireworksSpawner : InteractableObject {
	public GameObject _fireworksPrefab;
	private BoxOfFireworks _currentBlock;
	public float _timeToExplode;

	public LaunchDirection launchDirection;
	public enum LaunchDirection
	{
		NORTH,
		SOUTH,
		EAST,
		WEST
	}

	public override bool onSwitchEnter() {
		spawnBlock();
		return true;
	}
	public override bool onSwitchToggle() {
		spawnBlock ();
		return true;
	}
	private void spawnBlock() {
		if (_currentBlock != null) {
			// Unity's Equals(null) is true for an already destroyed box. Only a live box is
			// destroyed here, which keeps at most one box per spawner.
			if(_currentBlock.Equals(null))
			{
				//Nothing to worry about, it's just destroyed already
			}
			else {
				Destroy (_currentBlock.gameObject);
			}
		}

		Vector3 direction = Vector3.zero;
		switch( launchDirection )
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
		
		// The box spawns at the spawner's position. Its own spawnBlock then slides it two units
		// along direction.
		GameObject go = (GameObject) Instantiate(_fireworksPrefab, transform.position, Quaternion.identity);
		_currentBlock = go.GetComponent<BoxOfFireworks> ();

		_currentBlock.spawnBlock (direction, _timeToExplode);
	}
}
