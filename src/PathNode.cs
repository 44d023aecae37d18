// The game's A* grid node: one walkable spot of the maze floor and the spots it links to.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the A* grid. Nodes sit at tile centres on the y = 0 plane; a node links to its
/// north, east, south and west neighbours when nothing on the blocking layers lies between them.
/// AStarGrid may null links in place (door links) and adds door nodes made with Spawn.
/// </summary>
public class PathNode : IPathNode<PathNode>
{
	/// <summary>
	/// Weight of a plain floor node, the same as an open door's.
	/// </summary>
	public const float DEFAULT_WEIGHT = 1.0f;

	private List<PathNode> _connections;
	private Vector3 _position;
	private bool _invalid;
	private float _weight;

	private PathNode(Vector3 position)
	{
		_position = position;
		_connections = new List<PathNode>();
		_invalid = false;
		_weight = DEFAULT_WEIGHT;
	}

	/// <summary>
	/// Linked nodes. Entries may be null where a link was cut after the grid was built.
	/// </summary>
	public List<PathNode> Connections
	{
		get
		{
			return _connections;
		}
	}

	public Vector3 Position
	{
		get
		{
			return _position;
		}
	}

	/// <summary>
	/// True for a node dropped from the grid, because a blocking collider stands on it or it
	/// cannot be reached. Dropped nodes are left out of the grid list (null entries).
	/// </summary>
	public bool Invalid
	{
		get
		{
			return _invalid;
		}
	}

	/// <summary>
	/// Extra cost the A* heuristic adds for passing this node (doors, pots, interactables).
	/// </summary>
	public float weight
	{
		get
		{
			return _weight;
		}
		set
		{
			_weight = value;
		}
	}

	/// <summary>
	/// Makes a free-standing node (no links) at a position, as AStarGrid does for door nodes.
	/// </summary>
	public static PathNode Spawn(Vector3 position)
	{
		return new PathNode(position);
	}

	/// <summary>
	/// Index of the node nearest to pos on the ground plane, skipping null entries. Returns -1
	/// when the list holds no node.
	/// </summary>
	public static int Closest(List<PathNode> nodes, Vector3 pos)
	{
		int closest = -1;
		float closestDistance = float.MaxValue;
		if (nodes == null)
		{
			return closest;
		}
		for (int i = 0; i < nodes.Count; i++)
		{
			PathNode node = nodes[i];
			if (node == null || node.Invalid)
			{
				continue;
			}
			float dx = node._position.x - pos.x;
			float dz = node._position.z - pos.z;
			float distance = dx * dx + dz * dz;
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closest = i;
			}
		}
		return closest;
	}

	/// <summary>
	/// Builds a grid of dim[0] by dim[1] nodes centred on centre, one node per tile of size.x by
	/// size.z. Node (x, z) is at index x + z * dim[0]; its position is
	/// centre + ((x - (dim[0] - 1) / 2) * size.x, 0, (z - (dim[1] - 1) / 2) * size.z).
	/// With AStarGrid's centre (offset + dim * tile / 2 + tile / 2) the nodes land on
	/// offset + tile * (i + 1), the same coordinates AStarGrid.Closest snaps to.
	/// A node where a collider on the blocking layers stands is left out (null entry). Two
	/// neighbours (north, east, south, west) are linked unless a blocking collider lies between
	/// them. With removeUnreachable, nodes that cannot be walked to from the player's spawn
	/// ("PlayerSpawn", else an "EntryPoint" object, else the parent's position) are left out too.
	/// </summary>
	public static List<PathNode> CreateGrid(Transform parent, Vector3 centre, Vector3 size, int[] dim, LayerMask blocking, bool removeUnreachable)
	{
		int width = dim[0];
		int depth = dim[1];
		List<PathNode> grid = new List<PathNode>(width * depth);

		float firstX = centre.x - (width - 1) * size.x / 2f;
		float firstZ = centre.z - (depth - 1) * size.z / 2f;
		int mask = blocking.value;

		// The probe is raised a quarter tile so it meets walls standing on the floor but not
		// the floor itself; its radius stays inside the tile.
		Vector3 probeLift = new Vector3(0f, size.y / 4f, 0f);
		float probeRadius = Mathf.Min(size.x, size.z) / 4f;

		// Only tiles that some blocking collider's box reaches are put to the physics queries.
		bool[] nearBlocker = FindTilesNearBlockers(firstX, firstZ, size, width, depth, centre.y + probeLift.y, probeRadius, mask);

		for (int z = 0; z < depth; z++)
		{
			for (int x = 0; x < width; x++)
			{
				Vector3 pos = new Vector3(firstX + x * size.x, centre.y, firstZ + z * size.z);
				if (nearBlocker[x + z * width] && Physics.CheckSphere(pos + probeLift, probeRadius, mask))
				{
					grid.Add(null);
				}
				else
				{
					grid.Add(new PathNode(pos));
				}
			}
		}

		// Each pair is tested once (east and north) and linked both ways.
		for (int z = 0; z < depth; z++)
		{
			for (int x = 0; x < width; x++)
			{
				PathNode node = grid[x + z * width];
				if (node == null)
				{
					continue;
				}
				// A collider on the line between two neighbours reaches one of their two tiles.
				if (x + 1 < width)
				{
					bool check = nearBlocker[x + z * width] || nearBlocker[(x + 1) + z * width];
					Link(node, grid[(x + 1) + z * width], probeLift, check ? mask : 0);
				}
				if (z + 1 < depth)
				{
					bool check = nearBlocker[x + z * width] || nearBlocker[x + (z + 1) * width];
					Link(node, grid[x + (z + 1) * width], probeLift, check ? mask : 0);
				}
			}
		}

		if (removeUnreachable)
		{
			RemoveUnreachable(grid, parent);
		}

		return grid;
	}

	/// <summary>
	/// Links two neighbours both ways when no blocking collider lies on the line between them
	/// (a mask of 0 links them without asking).
	/// </summary>
	private static void Link(PathNode a, PathNode b, Vector3 probeLift, int mask)
	{
		if (b == null)
		{
			return;
		}
		if (mask != 0 && Physics.Linecast(a._position + probeLift, b._position + probeLift, mask))
		{
			return;
		}
		a._connections.Add(b);
		b._connections.Add(a);
	}

	/// <summary>
	/// Marks the tiles (index x + z * width) that the world box of an enabled collider on the
	/// blocking layers reaches, grown by the probe radius, at the probe's height. Tiles left
	/// unmarked hold no blocker, so their physics queries are skipped.
	/// </summary>
	private static bool[] FindTilesNearBlockers(float firstX, float firstZ, Vector3 size, int width, int depth, float probeY, float probeRadius, int mask)
	{
		bool[] near = new bool[width * depth];
		if (mask == 0)
		{
			return near;
		}
		
		float left = firstX - size.x / 2f;
		float bottom = firstZ - size.z / 2f;
		Object[] colliders = Object.FindObjectsOfType(typeof(Collider));
		foreach (Object o in colliders)
		{
			Collider c = (Collider)o;
			if (!c.enabled || (mask & (1 << c.gameObject.layer)) == 0)
			{
				continue;
			}
			Bounds b = c.bounds;
			if (b.max.y < probeY - probeRadius || b.min.y > probeY + probeRadius)
			{
				continue;
			}
			int x0 = Mathf.Max(0, Mathf.FloorToInt((b.min.x - probeRadius - left) / size.x));
			int x1 = Mathf.Min(width - 1, Mathf.FloorToInt((b.max.x + probeRadius - left) / size.x));
			int z0 = Mathf.Max(0, Mathf.FloorToInt((b.min.z - probeRadius - bottom) / size.z));
			int z1 = Mathf.Min(depth - 1, Mathf.FloorToInt((b.max.z + probeRadius - bottom) / size.z));
			for (int z = z0; z <= z1; z++)
			{
				for (int x = x0; x <= x1; x++)
				{
					near[x + z * width] = true;
				}
			}
		}
		return near;
	}

	/// <summary>
	/// Drops every node not connected to the start node: a flood fill from the node nearest the
	/// player's spawn. Without any spawn or parent to start from, the grid is left whole.
	/// </summary>
	private static void RemoveUnreachable(List<PathNode> grid, Transform parent)
	{
		GameObject spawn = GameObject.Find("PlayerSpawn");
		if (spawn == null)
		{
			spawn = GameObject.Find("EntryPointNorth");
		}
		if (spawn == null)
		{
			spawn = GameObject.Find("EntryPointEast");
		}
		if (spawn == null)
		{
			spawn = GameObject.Find("EntryPointSouth");
		}
		if (spawn == null)
		{
			spawn = GameObject.Find("EntryPointWest");
		}

		Vector3 from;
		if (spawn != null)
		{
			from = spawn.transform.position;
		}
		else if (parent != null)
		{
			from = parent.position;
		}
		else
		{
			return;
		}

		int startIndex = Closest(grid, from);
		if (startIndex < 0)
		{
			return;
		}

		HashSet<PathNode> reached = new HashSet<PathNode>();
		Queue<PathNode> open = new Queue<PathNode>();
		reached.Add(grid[startIndex]);
		open.Enqueue(grid[startIndex]);
		while (open.Count > 0)
		{
			PathNode current = open.Dequeue();
			foreach (PathNode next in current._connections)
			{
				if (next != null && reached.Add(next))
				{
					open.Enqueue(next);
				}
			}
		}

		for (int i = 0; i < grid.Count; i++)
		{
			PathNode node = grid[i];
			if (node != null && !reached.Contains(node))
			{
				// Unreached nodes only link to each other, so no reached node keeps a link to them.
				node._invalid = true;
				node._connections.Clear();
				grid[i] = null;
			}
		}
	}
}
