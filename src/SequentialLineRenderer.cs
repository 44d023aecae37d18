/*
 * Draws a polyline as one two-point LineRenderer child per segment, rebuilt from scratch on every
 * setPoints call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SequentialLineRenderer : MonoBehaviour {

	public Material _material;
	public float _width;
	List<LineRenderer> _renderers;

	void Start () {
		_renderers = new List<LineRenderer>();
	}
	
	public void setPoints(Vector3[] points)
	{
		// Old segment objects are destroyed first. n points give n - 1 segments, so zero or one
		// point draws nothing.
		foreach(LineRenderer renderer in _renderers)
		{
			GameObject.Destroy(renderer.gameObject);
		}
		_renderers.Clear();
		for(int i = 0; i < points.Length-1; i++)
		{
			Vector3 pointA = points[i];
			Vector3 pointB = points[i+1];
			GameObject temp = new GameObject("LineSeg"+i);
			temp.transform.parent = transform;
			temp.transform.position = transform.position;
			LineRenderer renderer = temp.AddComponent<LineRenderer>();
			renderer.material = _material;
			renderer.useWorldSpace = true;
			renderer.SetVertexCount(2);
			renderer.SetPosition(0, pointA);
			renderer.SetPosition(1, pointB);
			renderer.SetWidth(_width, _width);
			_renderers.Add(renderer);
		}
	}
}
