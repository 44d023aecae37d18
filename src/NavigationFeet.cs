/*
 * Draws a path as a trail of markers under one shared root object. Each Foot owns one spawned
 * marker and, on every state change, destroys it and instantiates the prefab for the new state at
 * the same local position and facing. Feet sit in a stack in path order. setPath rebuilds the
 * whole trail, footState recolours it in place, and Pop or Clear retire feet by disabling them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavigationFeet : MonoBehaviour
{
	public enum FootState
	{
		ACTIVE,
		INACTIVE,
		UNREACHABLE,
		FLAG_ACTIVE,
		FLAG_INACTIVE,
		DISABLED
	}
	
	protected class Foot
	{
		public GameObject parent;
		private GameObject foot;
		
		private FootState _currentState = FootState.DISABLED;
		public FootState state{
			get{
				return _currentState;
			}
			
			set{
				if(_currentState == value) return;
				
				// Captured before the field changes: an UNREACHABLE marker sits 1.75 higher, so
				// leaving that state lowers the carried-over position by the same amount.
				bool wasUnreachable = _currentState == FootState.UNREACHABLE;
				_currentState = value;
				
				// Position and facing are read from the old marker before it is destroyed; with no
				// marker both read as zero.
				Vector3 pos = this.Position;
				if (wasUnreachable)
					pos.y -= 1.75f;
				Vector3 rot = Vector3.zero;
				if (foot) {
					rot = foot.transform.forward;
					Destroy (foot);
				}
				
				// Prefabs load lazily into statics shared by every Foot, so only a state change
				// that finds a slot empty pays for the load.
				if (s_greenFoot == null)
					s_greenFoot = AssetLoader.Load ("NavigationFeet/GreenFeet",typeof(GameObject)) as GameObject;
				if (s_yellowFoot == null)
					s_yellowFoot = AssetLoader.Load ("NavigationFeet/YellowFeet",typeof(GameObject)) as GameObject;
				if (s_greenFlag == null)
					s_greenFlag = AssetLoader.Load ("NavigationFeet/GreenFlag",typeof(GameObject)) as GameObject;
				if (s_yellowFlag == null)
					s_yellowFlag = AssetLoader.Load ("NavigationFeet/YellowFlag",typeof(GameObject)) as GameObject;
				if (s_redFoot == null)
					s_redFoot = AssetLoader.Load("NavigationFeet/RedFeet",typeof(GameObject)) as GameObject;
				
				// DISABLED matches no branch, so foot stays null and the marker is simply removed.
				foot = null;
				if (_currentState == FootState.ACTIVE) {
					foot = (GameObject)GameObject.Instantiate (s_greenFoot);
				} else if (_currentState == FootState.INACTIVE) {
					foot = (GameObject)GameObject.Instantiate (s_yellowFoot);
				}
				
				if (_currentState == FootState.FLAG_ACTIVE) {
					foot = (GameObject)GameObject.Instantiate (s_greenFlag);
				} else if (_currentState == FootState.FLAG_INACTIVE) {
					foot = (GameObject)GameObject.Instantiate (s_yellowFlag);
				} else if (_currentState == FootState.UNREACHABLE) {
					foot = (GameObject)GameObject.Instantiate (s_redFoot);
					pos.y += 1.75f;
				}

				if (foot) {
					foot.transform.parent = parent.transform;
					// Raising the render queue by 5 draws the marker after objects left at that
					// material's original queue.
					foot.renderer.material.renderQueue = foot.renderer.material.renderQueue + 5;
					this.Position = pos;
					this.Rotation = rot;
				}
			}
		}
		
		private static Object s_greenFoot;
		private static Object s_yellowFoot;
		private static Object s_greenFlag;
		private static Object s_yellowFlag;
		private static Object s_redFoot;

		public static void UnloadFeet ()
		{
			s_greenFoot=null;
			s_yellowFoot=null;
			s_redFoot=null;
		}
		
		public Vector3 Position {
			get {
				if (foot) {
					return foot.transform.localPosition;
				} else {
					return Vector3.zero;
				}
			}

			set {		
				if (foot) {
					foot.transform.localPosition = value;
				}
			}
		}

		public Vector3 Rotation {
			set {
				// A zero vector is ignored; flag markers always face world forward whatever
				// direction is passed in.
				if (foot && (value != Vector3.zero)) {
					if (_currentState == FootState.FLAG_ACTIVE || _currentState == FootState.FLAG_INACTIVE){
						foot.transform.forward = Vector3.forward;
					} else {
						foot.transform.forward = value;
					}
				}
				
			}
		}
	}
	
	private Stack<Foot> feet;
	private GameObject root;
	
	/// <summary>
	/// Creates the shared root and stack on first use. State is set before Position because
	/// Position is dropped until a marker exists.
	/// </summary>
	private Foot makeFoot( Vector3 pos , FootState state) {
		if (root == null) {
			root = new GameObject("NavigationFeet");
		}
		
		if (feet == null) {
			feet = new Stack<Foot>();
		}
		
		Foot result = new Foot();
		result.parent = root;
		result.state = state;
		result.Position = pos;
		
		feet.Push(result);
		
		return result;
	}
	
	public void setPath(List<PathNode> path, FootState state = FootState.INACTIVE)
	{
		Clear ();
		var heightOffset = new Vector3 (0f, 0.01f, 0f);

		for (int i = 0; i < path.Count; i++) {
			var pathNode = path [i];
			var foot = makeFoot (pathNode.Position + heightOffset, state);

			if (i == 0 && state == FootState.ACTIVE) {
				foot.state = FootState.FLAG_ACTIVE;
			}
			
			if (i == 0 && state == FootState.INACTIVE) {
				foot.state = FootState.FLAG_INACTIVE;
			}

			// Each marker points against travel: from (0,0,0) to (2,0,0), rot is (2,0,0) and the
			// foot faces (-1,0,0). The first node uses the direction to the next node; a one-node
			// path faces back.
			Vector3 rot = Vector3.forward ;
			if (i > 0){
				Vector3 pos = path[i-1].Position;
				rot = pathNode.Position - pos;
			}else if(i < path.Count - 1){
				Vector3 pos = path[i+1].Position;
				rot = pos - pathNode.Position;
			}
			foot.Rotation = -(rot.normalized);
		}
	}
	
	public void showUnreachableFoot(Vector3 pos){
	}
	
	public FootState footState{
		set{
			// Flags keep their flag shape and only swap colour for ACTIVE or INACTIVE, staying
			// unchanged for other values; ordinary feet take the value directly, DISABLED
			// included.
			if(feet == null || feet.Count == 0){ return; };
			
			foreach(Foot foot in feet){
				if(foot.state == FootState.FLAG_ACTIVE || foot.state == FootState.FLAG_INACTIVE){
					if(value == FootState.ACTIVE){
						foot.state = FootState.FLAG_ACTIVE;
					}else if(value == FootState.INACTIVE){
						foot.state = FootState.FLAG_INACTIVE;
					}
				}else{
					foot.state = value;
				}
			}
		}
	}
	
	public void Pop(){
		if(feet != null && feet.Count>0){
			Foot foot = feet.Pop();
			foot.state = FootState.DISABLED;
		}
	}
	
	/// <summary>
	/// Pops only when the top foot matches pos on x and z, so the 0.01 height offset and the
	/// unreachable lift never block a match; returns whether it popped.
	/// </summary>
	public bool Pop(Vector3 pos){
		if(feet != null && feet.Count > 0){
			Vector3 footPos = feet.Peek().Position;
			if(footPos.x == pos.x && footPos.z == pos.z){
				Pop();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Disabling each foot destroys its marker before the stack is emptied; the root object is kept
	/// for reuse.
	/// </summary>
	public void Clear(){
		if(feet == null){return;};
		
		foreach(Foot foot in feet){
			foot.state = FootState.DISABLED;
		}
		
		feet.Clear();
	}
}
