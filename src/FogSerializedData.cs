/*
 * Holds on a component a serializable list of points, each paired with its adjacent points.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FogAdjacencyPoint{
	public Vector3 position;
	public List<Vector3> adjacentPoints;
}

public class FogSerializedData : MonoBehaviour {
	public List<FogAdjacencyPoint> adjacentPointsSerializable;
}
