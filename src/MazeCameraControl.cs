// The game's maze camera: follows the player and pans over the objects a switch sets off.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on the maze's main camera. It keeps followOffset from the player. When a switch, plate,
/// sensor or trigger hands it objects (the game is paused by the caller first), it pans to each in
/// turn, toggles it once it is in view, pans back to the player and unpauses the game.
/// </summary>
public class MazeCameraControl : MonoBehaviour
{
	/// <summary>
	/// Camera position relative to what it looks at; the camera sits behind (-z) and above.
	/// </summary>
	public Vector3 followOffset = new Vector3(0f, 11f, -5f);
	/// <summary>
	/// How quickly the camera catches up with the player (fraction per second scale).
	/// </summary>
	public float followSpeed = 6f;
	/// <summary>
	/// Farther than this from its goal, the camera jumps instead of gliding (a spawn).
	/// </summary>
	public float snapDistance = 20f;

	public float panSpeed = 20f;
	public float holdBeforeToggle = 0.4f;
	public float holdAfterToggle = 0.8f;

	private Transform _player;
	private bool _placed;
	private bool _panning;
	private Queue<InteractableObject> _panQueue = new Queue<InteractableObject>();

	/// <summary>
	/// Pans over each object (null entries are skipped), calling onSwitchToggle on it, then returns
	/// to the player and unpauses. Objects handed over during a pan are added to it.
	/// </summary>
	public void SetPanObjects(List<InteractableObject> objects)
	{
		if (objects != null)
		{
			foreach (InteractableObject obj in objects)
			{
				if (obj != null)
				{
					_panQueue.Enqueue(obj);
				}
			}
		}

		if (!_panning)
		{
			_panning = true;
			StartCoroutine(PanRoutine());
		}
	}

	void LateUpdate()
	{
		if (_panning)
		{
			return;
		}

		if (_player == null)
		{
			GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
			if (playerObject == null)
			{
				return;
			}
			_player = playerObject.transform;
		}

		Vector3 goal = FlatPosition(_player.position) + followOffset;
		if (!_placed || (goal - transform.position).magnitude > snapDistance)
		{
			transform.position = goal;
			transform.LookAt(FlatPosition(_player.position));
			_placed = true;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, goal, Mathf.Clamp01(Time.deltaTime * followSpeed));
		}
	}

	private IEnumerator PanRoutine()
	{
		while (_panQueue.Count > 0)
		{
			InteractableObject obj = _panQueue.Dequeue();
			// An object destroyed while waiting in the queue is dropped.
			if (obj == null)
			{
				continue;
			}

			Vector3 goal = FlatPosition(obj.transform.position) + followOffset;
			while ((transform.position - goal).magnitude > 0.05f)
			{
				transform.position = Vector3.MoveTowards(transform.position, goal, panSpeed * Time.deltaTime);
				yield return null;
			}

			yield return new WaitForSeconds(holdBeforeToggle);
			if (obj != null)
			{
				obj.onSwitchToggle();
			}
			yield return new WaitForSeconds(holdAfterToggle);
		}

		if (_player != null)
		{
			Vector3 home = FlatPosition(_player.position) + followOffset;
			while ((transform.position - home).magnitude > 0.05f)
			{
				transform.position = Vector3.MoveTowards(transform.position, home, panSpeed * Time.deltaTime);
				yield return null;
				home = FlatPosition(_player.position) + followOffset;
			}
			transform.position = home;
		}

		_panning = false;
		if (GameStateManager.Exists())
		{
			GameStateManager.GetInstance().UnPause();
		}
	}

	private static Vector3 FlatPosition(Vector3 pos)
	{
		return new Vector3(pos.x, 0f, pos.z);
	}
}
