// The game's maze room: one section of a maze and what it holds (enemies, doors, switches, loot...).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the root object of a maze room. Everything the room holds is a child of that root:
/// its floor, a container of wall colliders, enemies and interactables. Contents are looked up
/// among the children, switched-off ones included, and remembered, so an enemy moved out of the
/// room for a fight is still listed; destroyed objects drop out of the lists.
/// </summary>
[AddComponentMenu("Maze/Maze Room")]
public class MazeRoom : MonoBehaviour
{
	/// <summary>
	/// Name used in reports. Empty means the object's name.
	/// </summary>
	public string _roomName = string.Empty;
	
	/// <summary>
	/// The room's floor. When not set, the child named "Floor" (or the first child whose name
	/// holds "Floor") is used.
	/// </summary>
	public GameObject _floor = null;
	
	/// <summary>
	/// Parent of the room's wall colliders. When not set, the child named "Walls" (or the first
	/// child whose name holds "Walls") is used.
	/// </summary>
	public Transform _wallContainer = null;
	
	/// <summary>
	/// Tag of walls that fireworks blow up (BoxOfFireworks checks the same tag).
	/// </summary>
	public const string EXPLODING_WALL_TAG = "ExplodingWall";
	
	/// <summary>
	/// Tag of the room's odd pillars; children whose name holds "Pillar" count as well.
	/// </summary>
	public const string ODD_PILLAR_TAG = "OddPillar";
	
	private Dictionary<string, List<Component>> _contents = null;
	
	/// <summary>
	/// Finds the floor and wall container and records everything the room holds. Run by
	/// MazeRoomManager once the maze is built; safe to call again (later calls only add what is
	/// new).
	/// </summary>
	public void Initialize()
	{
		FindParts();
		
		GetEnemies();
		GetSwarms();
		GetBosses();
		GetSecretAreas();
		GetLockedDoors();
		GetToggleDoors();
		GetSwitches();
		GetPressurePlates();
		GetPuzzleItems();
		GetNonFarmables();
		GetHazards();
		GetFirePits();
		GetChests();
		GetBreakables();
		GetInteractables();
		GetCollectibles();
		GetExplodingWalls();
		GetOddPillars();
		GetWallSpawners();
		GetWalls();
	}
	
	public string GetRoomName()
	{
		if (_roomName == null || _roomName == string.Empty)
		{
			return gameObject.name;
		}
		return _roomName;
	}
	
	/// <summary>
	/// Centre of the floor's collider on the ground plane; the floor's position when it has no
	/// box collider; the room's position when it has no floor.
	/// </summary>
	public Vector3 GetRoomCenter()
	{
		Vector3 min;
		Vector3 max;
		if (GetFloorArea(out min, out max))
		{
			return new Vector3((min.x + max.x) / 2f, GetFloor().transform.position.y, (min.z + max.z) / 2f);
		}
		
		GameObject floor = GetFloor();
		if (floor != null)
		{
			return floor.transform.position;
		}
		return transform.position;
	}
	
	/// <summary>
	/// True when the point lies over the room's floor on the ground plane (height is ignored).
	/// </summary>
	public bool ContainsPoint(Vector3 point)
	{
		Vector3 min;
		Vector3 max;
		if (!GetFloorArea(out min, out max))
		{
			return false;
		}
		return point.x >= min.x && point.x <= max.x && point.z >= min.z && point.z <= max.z;
	}
	
	public GameObject GetFloor()
	{
		FindParts();
		return _floor;
	}
	
	public Transform GetWallContainer()
	{
		FindParts();
		return _wallContainer;
	}
	
	/// <summary>
	/// The wall colliders under the wall container; empty when the room has none.
	/// </summary>
	public BoxCollider[] GetWalls()
	{
		Transform walls = GetWallContainer();
		if (walls == null)
		{
			return new BoxCollider[0];
		}
		return Gather<BoxCollider>(walls, "Walls");
	}
	
	/// <summary>
	/// The room's single enemies, bosses included (swarms are listed by GetSwarms).
	/// </summary>
	public CharacterCombatController[] GetEnemies()
	{
		List<CharacterCombatController> enemies = new List<CharacterCombatController>();
		foreach (CharacterCombatController enemy in Gather<CharacterCombatController>(transform, "Enemies"))
		{
			if (!(enemy is SwarmCombatController))
			{
				enemies.Add(enemy);
			}
		}
		return enemies.ToArray();
	}
	
	public SwarmCombatController[] GetSwarms()
	{
		return Gather<SwarmCombatController>(transform, "Swarms");
	}
	
	public BossCombatController[] GetBosses()
	{
		return Gather<BossCombatController>(transform, "Bosses");
	}
	
	public SecretArea[] GetSecretAreas()
	{
		return Gather<SecretArea>(transform, "SecretAreas");
	}
	
	/// <summary>
	/// Locked doors, breakable doors included.
	/// </summary>
	public LockedDoor[] GetLockedDoors()
	{
		return Gather<LockedDoor>(transform, "LockedDoors");
	}
	
	public ToggleDoorListener[] GetToggleDoors()
	{
		return Gather<ToggleDoorListener>(transform, "ToggleDoors");
	}
	
	public LeverSwitch[] GetSwitches()
	{
		return Gather<LeverSwitch>(transform, "Switches");
	}
	
	public PressurePlate[] GetPressurePlates()
	{
		return Gather<PressurePlate>(transform, "PressurePlates");
	}
	
	public PuzzleItem[] GetPuzzleItems()
	{
		return Gather<PuzzleItem>(transform, "PuzzleItems");
	}
	
	public NonFarmable[] GetNonFarmables()
	{
		return Gather<NonFarmable>(transform, "NonFarmables");
	}
	
	public DealDamage[] GetHazards()
	{
		return Gather<DealDamage>(transform, "Hazards");
	}
	
	public FirePit[] GetFirePits()
	{
		return Gather<FirePit>(transform, "FirePits");
	}
	
	public TreasureChest[] GetChests()
	{
		return Gather<TreasureChest>(transform, "Chests");
	}
	
	public BreakableObject[] GetBreakables()
	{
		return Gather<BreakableObject>(transform, "Breakables");
	}
	
	/// <summary>
	/// Every interactable of the room (doors, switches, plates, hazards, chests, loot...).
	/// </summary>
	public InteractableObject[] GetInteractables()
	{
		return Gather<InteractableObject>(transform, "Interactables");
	}
	
	public Collectible[] GetCollectibles()
	{
		return Gather<Collectible>(transform, "Collectibles");
	}
	
	public SpawnerDoor[] GetWallSpawners()
	{
		return Gather<SpawnerDoor>(transform, "WallSpawners");
	}
	
	/// <summary>
	/// Objects tagged "ExplodingWall".
	/// </summary>
	public GameObject[] GetExplodingWalls()
	{
		return GatherObjects("ExplodingWalls", IsExplodingWall);
	}
	
	/// <summary>
	/// Objects tagged "OddPillar" or named with "Pillar".
	/// </summary>
	public GameObject[] GetOddPillars()
	{
		return GatherObjects("OddPillars", IsOddPillar);
	}
	
	private static bool IsExplodingWall(Transform t)
	{
		return t.tag == EXPLODING_WALL_TAG;
	}
	
	private static bool IsOddPillar(Transform t)
	{
		return t.tag == ODD_PILLAR_TAG || t.name.Contains("Pillar");
	}
	
	/// <summary>
	/// The floor's box collider as a rectangle on the ground plane (min and max corners).
	/// </summary>
	private bool GetFloorArea(out Vector3 min, out Vector3 max)
	{
		min = Vector3.zero;
		max = Vector3.zero;
		GameObject floor = GetFloor();
		if (floor == null)
		{
			return false;
		}
		BoxCollider box = floor.GetComponent<BoxCollider>();
		if (box == null)
		{
			return false;
		}
		
		Vector3 half = box.size / 2f;
		min = new Vector3(float.MaxValue, 0f, float.MaxValue);
		max = new Vector3(float.MinValue, 0f, float.MinValue);
		for (int i = 0; i < 4; i++)
		{
			Vector3 corner = box.center + new Vector3((i & 1) == 0 ? -half.x : half.x, 0f, (i & 2) == 0 ? -half.z : half.z);
			Vector3 world = floor.transform.TransformPoint(corner);
			min.x = Mathf.Min(min.x, world.x);
			min.z = Mathf.Min(min.z, world.z);
			max.x = Mathf.Max(max.x, world.x);
			max.z = Mathf.Max(max.z, world.z);
		}
		return true;
	}
	
	/// <summary>
	/// Resolves the floor and wall container from the children when they are not set.
	/// </summary>
	private void FindParts()
	{
		if (_floor == null)
		{
			Transform floor = FindPart("Floor");
			if (floor != null)
			{
				_floor = floor.gameObject;
			}
		}
		if (_wallContainer == null)
		{
			_wallContainer = FindPart("Walls");
		}
	}
	
	/// <summary>
	/// The direct child of that name, else the first child at any depth whose name holds it.
	/// </summary>
	private Transform FindPart(string partName)
	{
		Transform part = transform.FindChild(partName);
		if (part != null)
		{
			return part;
		}
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			if (child != transform && child.name.Contains(partName))
			{
				return child;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Components of type T under root: those seen before (even if now switched off) plus those
	/// found now, less the destroyed ones.
	/// </summary>
	private T[] Gather<T>(Transform root, string key) where T : Component
	{
		List<Component> known = GetKnown(key);
		foreach (T found in root.GetComponentsInChildren<T>(true))
		{
			if (!known.Contains(found))
			{
				known.Add(found);
			}
		}
		
		List<T> result = new List<T>();
		for (int i = known.Count - 1; i >= 0; i--)
		{
			if (known[i] == null)
			{
				known.RemoveAt(i);
			}
		}
		foreach (Component c in known)
		{
			result.Add((T)c);
		}
		return result.ToArray();
	}
	
	/// <summary>
	/// Child objects that pass the test, remembered the same way as Gather.
	/// </summary>
	private GameObject[] GatherObjects(string key, System.Predicate<Transform> test)
	{
		List<Component> known = GetKnown(key);
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			if (child != transform && test(child) && !known.Contains(child))
			{
				known.Add(child);
			}
		}
		
		List<GameObject> result = new List<GameObject>();
		for (int i = known.Count - 1; i >= 0; i--)
		{
			if (known[i] == null)
			{
				known.RemoveAt(i);
			}
		}
		foreach (Component c in known)
		{
			result.Add(c.gameObject);
		}
		return result.ToArray();
	}
	
	private List<Component> GetKnown(string key)
	{
		if (_contents == null)
		{
			_contents = new Dictionary<string, List<Component>>();
		}
		List<Component> known;
		if (!_contents.TryGetValue(key, out known))
		{
			known = new List<Component>();
			_contents.Add(key, known);
		}
		return known;
	}
}
