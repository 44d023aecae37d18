// The game's maze room manager: knows the rooms of the loaded maze and which one the player is in.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives in the maze scene (made on first use) and goes with it. Tracks the room the player
/// stands in while the maze is played, so the last room is still known while the player is away
/// in combat or on the pre-battle screen.
/// </summary>
public class MazeRoomManager : MonoBehaviour
{
	private static MazeRoomManager _instance = null;
	
	private MazeRoom[] _rooms = null;
	private MazeRoom _currentRoom = null;
	
	public static bool Exists()
	{
		return _instance != null;
	}
	
	/// <summary>
	/// Returns the manager in the scene, making one when there is none.
	/// </summary>
	public static MazeRoomManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = (MazeRoomManager)FindObjectOfType(typeof(MazeRoomManager));
			if (_instance == null)
			{
				GameObject manager = new GameObject("MazeRoomManager");
				_instance = manager.AddComponent<MazeRoomManager>();
			}
		}
		return _instance;
	}
	
	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	/// <summary>
	/// Collects the maze's rooms, lets each record what it holds, and finds the player's room.
	/// Runs once the maze is built (LevelLoader).
	/// </summary>
	public void Initialize()
	{
		Object[] found = FindObjectsOfType(typeof(MazeRoom));
		_rooms = new MazeRoom[found.Length];
		for (int i = 0; i < found.Length; i++)
		{
			_rooms[i] = (MazeRoom)found[i];
			_rooms[i].Initialize();
		}
		
		_currentRoom = null;
		UpdateCurrentRoom();
		
		Debug.Log("MazeRoomManager: " + _rooms.Length + " rooms" +
			(_currentRoom != null ? ", player in " + _currentRoom.GetRoomName() : string.Empty));
	}
	
	public MazeRoom[] GetAllRooms()
	{
		if (_rooms == null)
		{
			Initialize();
		}
		return _rooms;
	}
	
	/// <summary>
	/// The room the player is in, or was last in while walking the maze. Null only when the maze
	/// has no rooms.
	/// </summary>
	public MazeRoom GetCurrentRoom()
	{
		if (_currentRoom == null)
		{
			UpdateCurrentRoom();
		}
		return _currentRoom;
	}
	
	void Update()
	{
		// Only while the maze is played: in combat and on the pre-battle screen the player is
		// moved out of the maze, and the room it left is kept.
		if (GameStateManager.Exists() &&
			GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode)
		{
			UpdateCurrentRoom();
		}
	}
	
	/// <summary>
	/// Picks the room whose floor is under the player; where floors overlap or none is under the
	/// player, the room with the nearest centre. Keeps the old room when there is no player.
	/// </summary>
	private void UpdateCurrentRoom()
	{
		MazeRoom[] rooms = GetAllRooms();
		Transform player = GetPlayer();
		if (player == null || rooms.Length == 0)
		{
			if (_currentRoom == null && rooms.Length > 0)
			{
				_currentRoom = rooms[0];
			}
			return;
		}
		
		Vector3 pos = player.position;
		MazeRoom best = null;
		bool bestContains = false;
		float bestDistance = float.MaxValue;
		foreach (MazeRoom room in rooms)
		{
			if (room == null)
			{
				continue;
			}
			bool contains = room.ContainsPoint(pos);
			if (bestContains && !contains)
			{
				continue;
			}
			Vector3 centre = room.GetRoomCenter();
			float dx = centre.x - pos.x;
			float dz = centre.z - pos.z;
			float distance = dx * dx + dz * dz;
			if ((contains && !bestContains) || distance < bestDistance)
			{
				best = room;
				bestContains = contains;
				bestDistance = distance;
			}
		}
		
		if (best != null)
		{
			_currentRoom = best;
		}
	}
	
	private Transform GetPlayer()
	{
		PlayerData player = GameManager.GetCurrentPlayer();
		if (player != null)
		{
			return player.transform;
		}
		GameObject tagged = GameObject.FindGameObjectWithTag("Player");
		if (tagged != null)
		{
			return tagged.transform;
		}
		return null;
	}
}
