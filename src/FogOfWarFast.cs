// The game's fog of war over a maze: a grid of fog cells laid over the A* grid, cleared around the player.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lives on the "Fog" object under "LevelLoader". setupFog lays a grid of fog cells over the A*
/// grid; each cell is tileWidth * FOG_MULTIPLIER wide, so a multiplier of 0.5 gives four cells per
/// tile. Light spreads from the player along the grid's walkable links up to unveilRadius, so it
/// does not pass through walls, and it stops at closed doors (nodes weighing blockingWeight or
/// more); the door tile itself is still lit. Cells once unveiled stay unveiled.
/// </summary>
public class FogOfWarFast : MonoBehaviour
{
	/// <summary>
	/// Fog cell size as a fraction of a grid tile; read when the fog is set up. 1 gives the coarse
	/// fog, 0.5 the fine one.
	/// </summary>
	public static float FOG_MULTIPLIER = 1.0f;

	public GameObject player;

	/// <summary>
	/// How far light reaches from the player along walkable links, in world units.
	/// </summary>
	public float unveilRadius = 4.5f;

	/// <summary>
	/// Nodes at or above this weight (closed doors weigh 100) let no light through.
	/// </summary>
	public float blockingWeight = 50f;

	/// <summary>
	/// How far around each lit node cells are cleared, in tiles. Above 0.5 the edge of the
	/// neighbouring walls shows too.
	/// </summary>
	public float litExtent = 0.75f;

	public Color tanColor = new Color(0.82f, 0.71f, 0.55f, 1f);
	public Color dimColor = new Color(0f, 0f, 0f, 0.5f);
	public Color darkColor = new Color(0f, 0f, 0f, 0.95f);
	public Color blackColor = new Color(0f, 0f, 0f, 1f);

	private AStarGrid _grid;
	private bool[] _unveiled;
	private int _cellsX;
	private int _cellsZ;
	private float _cellSize;
	private Vector3 _origin;

	private bool _unveilScheduled;
	private int _lastPlayerCell = -1;
	private Color _fogColor;

	/// <summary>
	/// Builds the fog cells over the grid's nodes (with one tile of margin) and lights the area
	/// around the player, if one is set.
	/// </summary>
	public void setupFog(AStarGrid grid)
	{
		_grid = grid;
		_unveiled = null;
		_lastPlayerCell = -1;
		_unveilScheduled = false;

		if (_grid == null || _grid.aStarGrid == null)
		{
			return;
		}

		float tile = Mathf.Max(1, _grid.tileWidth);
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (PathNode node in _grid.aStarGrid)
		{
			if (node == null)
			{
				continue;
			}
			Vector3 p = node.Position;
			if (!any)
			{
				min = p;
				max = p;
				any = true;
			}
			else
			{
				min.x = Mathf.Min(min.x, p.x);
				min.z = Mathf.Min(min.z, p.z);
				max.x = Mathf.Max(max.x, p.x);
				max.z = Mathf.Max(max.z, p.z);
			}
		}
		if (!any)
		{
			return;
		}

		_cellSize = tile * Mathf.Clamp(FOG_MULTIPLIER, 0.125f, 4f);
		_origin = new Vector3(min.x - tile, 0f, min.z - tile);
		_cellsX = Mathf.CeilToInt((max.x - min.x + 2f * tile) / _cellSize) + 1;
		_cellsZ = Mathf.CeilToInt((max.z - min.z + 2f * tile) / _cellSize) + 1;
		_unveiled = new bool[_cellsX * _cellsZ];

		blackFog();

		if (player != null)
		{
			unveil(player.transform.position);
			_lastPlayerCell = CellIndex(player.transform.position);
		}
	}

	/// <summary>
	/// True where the cell holding pos has been lit. Before setup nothing is fogged; outside the
	/// fog grid everything is.
	/// </summary>
	public bool isUnveiled(Vector3 pos)
	{
		if (_unveiled == null)
		{
			return true;
		}
		int index = CellIndex(pos);
		if (index < 0)
		{
			return false;
		}
		return _unveiled[index];
	}

	/// <summary>
	/// Lights everything reachable from pos along walkable links within unveilRadius.
	/// </summary>
	public void unveil(Vector3 pos)
	{
		if (_unveiled == null || _grid == null || _grid.aStarGrid == null || _grid.aStarGrid.Count == 0)
		{
			return;
		}

		pos.y = 0f;
		float tile = Mathf.Max(1, _grid.tileWidth);
		// The spot itself is always lit, even off the grid (a sensor on a wall).
		RevealSquare(pos, tile * 0.5f);

		PathNode start = _grid.ClosestNode(pos);
		if (start == null || FlatDistance(start.Position, pos) > unveilRadius + tile)
		{
			return;
		}

		Queue<PathNode> open = new Queue<PathNode>();
		HashSet<PathNode> visited = new HashSet<PathNode>();
		open.Enqueue(start);
		visited.Add(start);

		float extent = tile * litExtent;
		while (open.Count > 0)
		{
			PathNode node = open.Dequeue();
			RevealSquare(node.Position, extent);

			// A closed door is lit but passes no light on, unless the light starts on it.
			if (node != start && node.weight >= blockingWeight)
			{
				continue;
			}

			foreach (PathNode next in node.Connections)
			{
				if (AStarHelper.Invalid(next) || visited.Contains(next))
				{
					continue;
				}
				if (FlatDistance(next.Position, pos) > unveilRadius)
				{
					continue;
				}
				visited.Add(next);
				open.Enqueue(next);
			}
		}
	}

	/// <summary>
	/// Asks for the area around the player to be lit again on the next frame, after whatever
	/// opened up (a door) has changed the grid.
	/// </summary>
	public void ScheduleUnveil()
	{
		_unveilScheduled = true;
	}

	/// <summary>
	/// Tan fog, used while the minimap shows the maze.
	/// </summary>
	public void tanFog()
	{
		SetFogColor(tanColor);
	}

	/// <summary>
	/// See-through fog (cheat).
	/// </summary>
	public void dimFog()
	{
		SetFogColor(dimColor);
	}

	/// <summary>
	/// Nearly opaque fog (cheat).
	/// </summary>
	public void darkFog()
	{
		SetFogColor(darkColor);
	}

	/// <summary>
	/// The normal, opaque fog.
	/// </summary>
	public void blackFog()
	{
		SetFogColor(blackColor);
	}

	void Update()
	{
		if (_unveiled == null || player == null)
		{
			return;
		}

		// Light is spread again only when the player enters another cell or it was asked for.
		int cell = CellIndex(player.transform.position);
		if (_unveilScheduled || cell != _lastPlayerCell)
		{
			_unveilScheduled = false;
			_lastPlayerCell = cell;
			unveil(player.transform.position);
		}
	}

	private void SetFogColor(Color color)
	{
		_fogColor = color;
		Renderer fogRenderer = GetComponent<Renderer>();
		if (fogRenderer != null && fogRenderer.material != null)
		{
			fogRenderer.material.SetColor("_Color", _fogColor);
		}
	}

	private void RevealSquare(Vector3 centre, float halfExtent)
	{
		int x0 = Mathf.FloorToInt((centre.x - halfExtent - _origin.x) / _cellSize);
		int x1 = Mathf.FloorToInt((centre.x + halfExtent - _origin.x) / _cellSize - 0.001f);
		int z0 = Mathf.FloorToInt((centre.z - halfExtent - _origin.z) / _cellSize);
		int z1 = Mathf.FloorToInt((centre.z + halfExtent - _origin.z) / _cellSize - 0.001f);
		x0 = Mathf.Max(0, x0);
		z0 = Mathf.Max(0, z0);
		x1 = Mathf.Min(_cellsX - 1, x1);
		z1 = Mathf.Min(_cellsZ - 1, z1);
		for (int z = z0; z <= z1; z++)
		{
			for (int x = x0; x <= x1; x++)
			{
				_unveiled[z * _cellsX + x] = true;
			}
		}
	}

	/// <summary>
	/// Index of the fog cell under pos, or -1 off the fog grid.
	/// </summary>
	private int CellIndex(Vector3 pos)
	{
		if (_unveiled == null)
		{
			return -1;
		}
		int x = Mathf.FloorToInt((pos.x - _origin.x) / _cellSize);
		int z = Mathf.FloorToInt((pos.z - _origin.z) / _cellSize);
		if (x < 0 || z < 0 || x >= _cellsX || z >= _cellsZ)
		{
			return -1;
		}
		return z * _cellsX + x;
	}

	private static float FlatDistance(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}
}
