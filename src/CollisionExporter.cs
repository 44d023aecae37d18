/*
 * Builds Wavefront OBJ text for a box collider: a group line, a comment holding position, rotation
 * and scale, eight corner vertices and six quad faces.
 */
using UnityEngine;


public class CollisionExporter : MonoBehaviour {

	public GameObject hazzardsGroup;
	
	
	/// <summary>
	/// Faces index the eight corners 1-based, as OBJ requires. Corners 1 to 4 form the bottom ring
	/// and 5 to 8 the top.
	/// </summary>
	static int[,] faces = new int[,]{
		{ 1, 2, 3, 4 }, { 2, 6, 7, 3 }, { 3, 7, 8, 4 }, 
		{ 1, 4, 8, 5 }, { 2, 1, 5, 6 }, { 5, 8, 7, 6 } 
		};
		int count = 0;
	
	private string generateOBJ(BoxCollider box)
	{
		// get dimensions
			
			string objString = "\ng " + box.name;
			Vector3 pos = box.transform.position;
			Vector3 rot = box.transform.rotation.eulerAngles;
			Vector3 scale = box.transform.localScale;
			
			// generate a cube
			objString += "\n" +"# "+ pos + rot + scale;
			// Corners span the transform's world position plus or minus half its local scale, with
			// z negated; rotation and collider size are not applied. Example: position (0,0,0) and
			// scale (2,2,2) give the first corner at -1 -1 -1.
			objString += "\n"+"v "+ (pos.x-scale.x/2) + " " + (pos.y-scale.y/2) + " " + (-pos.z-scale.z/2) 
				+"\n"+"v "+ (pos.x+scale.x/2) + " " + (pos.y-scale.y/2) + " " + (-pos.z-scale.z/2) 
				+"\n"+"v "+ (pos.x+scale.x/2) + " "  + (pos.y-scale.y/2) + " " + (-pos.z+scale.z/2)  
				+"\n"+"v "+ (pos.x-scale.x/2) + " "  + (pos.y-scale.y/2) + " " + (-pos.z+scale.z/2) 
			
				+"\n"+"v "+ (pos.x-scale.x/2) + " " + (pos.y+scale.y/2) + " " + (-pos.z-scale.z/2) 
				+"\n"+"v "+ (pos.x+scale.x/2) + " " + (pos.y+scale.y/2) + " " + (-pos.z-scale.z/2) 
				+"\n"+"v "+ (pos.x+scale.x/2) + " "  + (pos.y+scale.y/2) + " " + (-pos.z+scale.z/2) 
				+"\n"+"v "+ (pos.x-scale.x/2) + " "  + (pos.y+scale.y/2) + " " + (-pos.z+scale.z/2)
			;
			objString += "\n\n# Faces";
			
			for (int i = 0; i < 6; i++)
			{
		        objString += "\nf";
		        for (int j = 0; j < 4; j++)
		        {
		            // Indices are offset by 8 per count, so with count 0 the faces use 1 to 8.
		            objString += " " + ((8*count) + faces[i, j]);
		        }
		    }
		    
		    objString += "\n";
			
			return objString;
	}

	void Start () {
	}
	
	void Update () {
		
	}
}
