/*
 * Edit-mode component storing a maze name, one GameObject per compass direction, and a private
 * field for each direction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelNode : MonoBehaviour
{
	public string mazeName;
	public GameObject east;
	public GameObject south;
	public GameObject west;
	public GameObject north;

	private GameObject prevEast;
	private GameObject prevSouth;
	private GameObject prevWest;
	private GameObject prevNorth;

	// Use this for initialization
	void Start () {
		 
	}
}
