using System.Collections.Generic;
using UnityEngine;

public class PathNode : IPathNode<PathNode>
{
	public List<PathNode> Connections { get { return null; } }
	public Vector3 Position { get { return Vector3.zero; } }
	public bool Invalid { get { return false; } }
	public float weight { get; set; }
}
