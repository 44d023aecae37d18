/*
 * Edit-mode component holding a camera, maze room array and per-axis scale vector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelLinker : MonoBehaviour {

	private MazeRoom[] mazeRooms;

	public Camera gameCamera;
	public Vector3 multiplier = new Vector3(260, 0, 180);

}
