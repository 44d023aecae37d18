/*
 * Spawns a rolling, exploding barrel at this object's position whenever a linked switch is entered
 * or toggled, and passes the chosen compass direction, damage and radius to the barrel's
 * RollingExplodingBarrel component.
 */
using UnityEngine;

public class BarrelRoller : InteractableObject
{
	public enum LaunchDirection { NORTH, SOUTH, EAST, WEST };
	
	public GameObject _barrelPrefab;
	public LaunchDirection _launchDirection;
	public int _damage;
	public float _explosionRadius;

	private void spawnBarrel()
	{	
		Vector3 spawnDir = Vector3.zero;

		switch(_launchDirection)
		{
			case LaunchDirection.NORTH: spawnDir = Vector3.forward; break;
			case LaunchDirection.SOUTH: spawnDir = Vector3.back; break;
			case LaunchDirection.EAST: spawnDir = Vector3.right; break;
			case LaunchDirection.WEST: spawnDir = Vector3.left; break;
		}

		// The barrel is turned sideways to its roll. For NORTH, forward × up gives (-1,0,0), so
		// LookRotation points the barrel west while Spawn rolls it north.
		Vector3 upVec = Vector3.Cross(spawnDir, Vector3.up);
		GameObject barrel = (GameObject)GameObject.Instantiate(_barrelPrefab, this.transform.position, Quaternion.LookRotation(upVec));
		RollingExplodingBarrel explodeBarrel = barrel.GetComponent<RollingExplodingBarrel>();
		explodeBarrel.Spawn(spawnDir, _damage, _explosionRadius);

	}

	public override bool onSwitchEnter()
	{
		spawnBarrel();
		return true;
	}
	
	public override bool onSwitchToggle()
	{
		spawnBarrel();
		return true;
	}
}
