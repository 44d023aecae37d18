/*
 * Counts triangles and vertices across the meshes of currently visible renderers in the scene and
 * stores the totals. updateCounts does the work each time it is called.
 */
using UnityEngine;

public class HUDdebug : MonoBehaviour
{
	public GameObject[] allObjects;
	public int updateInterval;

	private string mazeName;
    private float lastUpdate;
    private GUIText text;
	private float totalPoly;
	private int totalVertex;

	void Start ()
	{
		text = GetComponent<GUIText>();
		mazeName = Application.loadedLevelName;
	}

	public void updateCounts()
	{
		allObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));

		float polyCount = 0;
		int vertexCount = 0;

		foreach(GameObject g in allObjects)
		{
			Renderer render = g.GetComponent<Renderer>();

			if(render && render.isVisible)
			{
				MeshFilter filter = g.GetComponent<MeshFilter>();
				
				if(filter)
				{
					// The triangles array holds three indices per triangle, so 36 indices count as
					// 12 triangles.
					polyCount += filter.mesh.triangles.Length / 3;
					vertexCount += filter.mesh.vertexCount;
				}
			}
		}

		totalPoly = polyCount;
		totalVertex = vertexCount;
	}
}
