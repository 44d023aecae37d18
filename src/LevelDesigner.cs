using UnityEngine;
using System.Collections.Generic;

public class LevelDesigner : MonoBehaviour {

	/// <summary>
	/// Level nodes assigned in the Inspector for this designer.
	/// </summary>
	public List<LevelNode> levels;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
}
