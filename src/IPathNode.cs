/*
 * Graph node for path searches exposing linked nodes, world position, an invalid flag and a
 * weight.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IPathNode<T> {
	List<T> Connections { get; }
	Vector3 Position { get; }
	bool Invalid { get; }
	float weight { get; }
}
