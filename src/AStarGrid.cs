using UnityEngine;
using System.Collections.Generic;

/*
 * This script generates the A* Grid and calculates paths on it.
 */

public class AStarGrid : MonoBehaviour {
	public List<PathNode> aStarGrid{
		get{
			return grid;
		}
	}

	public LayerMask blockingLayer;
	public LayerMask interactiveLayers;
	public int tileWidth = 2;
	private Vector3 _offset;
	public Vector3 offset{
		get{ 
			return _offset;
		}
	}
	public bool removeUnreachableNodes = false;
	
	private List<PathNode> grid;
	/// <summary>
	/// Keyed by exact node position, so lookups work only when Closest reproduces a node's stored
	/// coordinates exactly.
	/// </summary>
	private Dictionary<Vector3, PathNode> gridLookupTable;
	private int ignoreMask;
	
	/// <summary>
	/// Returns null when the snapped position has no node. ClosestNode falls back to a linear
	/// search instead.
	/// </summary>
	public PathNode findNode(Vector3 pos){
		PathNode node = null;
		Vector3 nodePos = Closest (pos);
		if (gridLookupTable.TryGetValue (nodePos, out node)) {	
			return node;
		}
		return null;
	}
	
	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Creating these dictionary types ahead of time is meant to compile their generic code before
	/// pathfinding first needs it.
	/// </summary>
	void attemptToJITcompileTheseDictionaryObjects(){
		Dictionary<IPathNode<PathNode>, float> tester1 = new Dictionary<IPathNode<PathNode>, float> ();
		tester1.Clear ();

		Dictionary<PathNode, float> tester2 = new Dictionary<PathNode, float> ();
		tester2.Clear ();
	}
	
	// GenerateNodes() initializes all path grid nodes by calling CreateGrid(),
	// followed by following a number or routines that are used to more detail
	// interactive nodes so pathfinding can work correctly with them.
	public void GenerateNodes(int width, int height, Vector3 offset){
		_offset = offset;
		// Y is zeroed so that stored node positions and Closest, which also forces y to 0, agree
		// as dictionary keys.
		_offset.y = 0f;
		int[] dimension = {width, height};
		
		// Used by line-of-sight casts to hit everything except the blocking layer.
		ignoreMask = ~blockingLayer.value;

		// With width 10, tileWidth 2 and an offset of x 0, start.x is 0 + 10*1 + 1 = 11.
		Vector3 start = new Vector3 (offset.x+(dimension[0]*(tileWidth/2f))+(tileWidth/2f), 0, offset.z+(dimension[1]*(tileWidth/2f))+(tileWidth/2f));
		Vector3 size = Vector3.one * tileWidth;
		grid = PathNode.CreateGrid (this.gameObject.transform.parent, start, size, dimension, blockingLayer, removeUnreachableNodes);
		
		gridLookupTable = new Dictionary<Vector3, PathNode> ();
		
		List<PathNode> virtualNodes = new List<PathNode> ();
		
		
		
		foreach (PathNode node in grid) {
			if(node != null){
				gridLookupTable.Add(node.Position, node);

				// find this node's interactive collisions, if any, and modulate their weight to pathfinding accordingly
				Collider[] colliders = Physics.OverlapSphere(node.Position, tileWidth/4f, interactiveLayers.value);
				foreach(Collider collider in colliders){
					//ignore collectibles
					if(collider.gameObject.GetComponent<Collectible>() == null){
						InteractableObject io = (InteractableObject)collider.gameObject.GetComponent(typeof(InteractableObject));
						if(io!=null){
							node.weight=io.pathWeight;
						}
					}
				}

				
				List<PathNode> conToBeAdded = new List<PathNode> ();
				
				// Indexes instead of using foreach, because connections are nulled in place while
				// the loop runs.
				for(int i=0; i<node.Connections.Count; i++){
					PathNode con = node.Connections[i];
					if (con != null) {
						
						RaycastHit[] hits = Physics.RaycastAll (node.Position,
						                                        (con.Position - node.Position).normalized,
						                                        tileWidth);
						
						foreach (RaycastHit hit in hits) {
							
							ToggleDoorListener toggleDoor = hit.collider.gameObject.GetComponent<ToggleDoorListener>();
							LockedDoor lockedDoor = hit.collider.gameObject.GetComponent<LockedDoor>();
							
							// Any door on the ray between neighbours breaks the direct link. The
							// route then passes through a node at the door's position.
							if(con!=null && (toggleDoor != null || lockedDoor != null)){
								
								Vector3 pos = (lockedDoor != null) ? lockedDoor.transform.position : toggleDoor.transform.position;
								
								PathNode virtualNode = null;
								// One virtual node is kept per door position, so both sides of a
								// door link to the same node.
								foreach(PathNode vNode in virtualNodes){
									if(vNode.Position == pos){
										virtualNode = vNode;
										break;
									}
								}
								
								if(virtualNode == null){
									virtualNode = PathNode.Spawn(pos);
									virtualNodes.Add(virtualNode);
								}
								// A LockedDoor takes priority over a ToggleDoorListener when both
								// are on the hit object.
								virtualNode.weight = (lockedDoor!=null)?lockedDoor.pathWeight:toggleDoor.pathWeight;
								
								
								
								bool spawmnNewVirtualNode = true;
								foreach(PathNode vConnection in virtualNode.Connections){
									if(vConnection.Position == con.Position){
										spawmnNewVirtualNode = false;
									}
								}
								if(spawmnNewVirtualNode){
									virtualNode.Connections.Add(con);
								}
								// Every node whose link was cut reaches the door node, also when the
								// door node already leads to the same neighbour.
								conToBeAdded.Add(virtualNode);
								
								
								// Nulls the direct link so it cannot be walked past the door.
								// Later hits on the same ray see con null and are skipped by the
								// check above.
								node.Connections[i] = null;
								con = null;
								if(lockedDoor != null){
									lockedDoor.doorNode = virtualNode;
								}else if(toggleDoor != null){
									toggleDoor.doorNode = virtualNode;
								}

							}
						}
					}
				}
				
				// Added after the loop so the Connections list is not grown while it is indexed.
				foreach(PathNode vNode in conToBeAdded){
					node.Connections.Add(vNode);
				}
				
				
			}
		}
		
		// Door nodes join the grid only after the scan, so they are never checked for doors
		// themselves. They are also not in gridLookupTable, so findNode never returns them.
		foreach(PathNode vNode in virtualNodes){
			grid.Add (vNode);
		}
	}
	
	// OnEndGame() is a function that is responsible for cleaning up all dynamic data.
	//
	// NOTES:
	// - Because there is no main game loop, per say. The game logic is broken into
	// smaller pieces, which do not depend on one another.
	// - Therefore calling this function as a part of those scripts would be somewhat
	// dependent on them, which is not optimal at all, since they should be designed
	// as reusable and independent mechanisms.
	// - The best solution, instead, is to use Unity's BroadcastMessage functionality. 
	// For example, when SceneManager calls:
	//		BroadcastMessage("OnEndGame");
	// this script (along with any other script that contains a function named OnEndGame() )
	// will execute that function.
	private void OnEndGame(){
		aStarGrid.Clear ();
	}
	
	
	/// <summary>
	/// The sweep distance is sqrMagnitude, not magnitude. Points 10 apart are cast over 100 units.
	/// </summary>
	private bool checkLineOfSightNode(Vector3 start, Vector3 end){
		Vector3 offset = end - start;
		
		RaycastHit hit;	// dummy
		
		if (Physics.SphereCast (start, 2.5f, offset.normalized, out hit, offset.sqrMagnitude, ignoreMask)) { // Hit something

			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Floors x and z, then adds the offset only on coordinates that land on a multiple of
	/// tileWidth. With tileWidth 2 and an offset x of 1, an x of 4.7 gives 4, then 5.
	/// </summary>
	public Vector3 Closest(Vector3 pos){
		Vector3 closestPos = pos;		
		closestPos.x = Mathf.FloorToInt(closestPos.x);
		closestPos.y = 0;
		closestPos.z = Mathf.FloorToInt(closestPos.z);
		
		if (closestPos.x % tileWidth == 0) {
			closestPos.x += offset.x;
		}
		if (closestPos.z % tileWidth == 0) {
			closestPos.z += offset.z;
		}
		
		return closestPos;
	}
	
	public PathNode ClosestNode(Vector3 pos){
		PathNode node = null;
		Vector3 nodePos = Closest (pos);
		if (gridLookupTable.TryGetValue (nodePos, out node)) {	
			return node;
		}
		// Falls back to a nearest-node search over the whole list when the snapped position is not
		// a key.
		return aStarGrid[PathNode.Closest (aStarGrid, pos)];
	}

	/// <summary>
	/// Returns an empty list when the grid is empty or either end has no node, and null when A*
	/// finds no route.
	/// </summary>
	public List<PathNode> CalculateAStarPath(Vector3 start, Vector3 end){
		List<PathNode> tempPath = new List<PathNode>();
		if(grid == null || grid.Count == 0)
			return tempPath;

		PathNode startNode = findNode (start);
		PathNode goalNode = findNode (end);
		//calculate path [of nodes] via AStar algorithm
	
		if (startNode == null || goalNode == null) {
			return tempPath;		
		}


		tempPath = AStarHelper.Calculate(startNode, goalNode);
		if (tempPath == null || tempPath.Count == 0) {
			return tempPath;
		}
		
		return tempPath;
	}
	
	
	/// <summary>
	/// Drops collinear and duplicate middle nodes, keeping corners and the goal. The inner loop
	/// never runs, because its bound 0*Count-1 is -1.
	/// </summary>
	public void OptimizePath(ref List<PathNode> tempPath){
		if (tempPath.Count <= 1) {
			return;
		}
		
		List<PathNode> pt = new List<PathNode>();
		PathNode goalNode = tempPath [tempPath.Count - 1]; // may be null

		int optCounter = 0;
		for (int i = 0; i < tempPath.Count; i++) {
			if(AStarHelper.Invalid<PathNode>(tempPath[i])){
				continue;
			}
			if (i > 0 && i < tempPath.Count - 1) {
				Vector3 start = pt[pt.Count-1].Position;
				Vector3 next = tempPath[i+1].Position;
				Vector3 now = tempPath[i].Position;
				// Points on a straight run are skipped. optCounter remembers the last skipped
				// index so the node before the next turn can be restored.
				if(start == now || ((now - start).normalized == (next - now).normalized) ){
					optCounter = i;
					continue;
				} else if (optCounter != 0 && i > optCounter + 1) {
					pt.Add (tempPath [i - 1]);
					optCounter = 0;
				}
			}
			pt.Add (tempPath [i]);
			for(int j=i+1; j < 0*tempPath.Count-1; j++){
				if(!checkLineOfSightNode(tempPath[i].Position, tempPath[j].Position)){
					pt.Add(tempPath[j]);
					i = j-1;
					j = tempPath.Count;
				}
			}
		}

		// Indexes pt[1], so this throws ArgumentOutOfRangeException if simplification leaves one
		// node.
		if(pt.Count >= 1){
			// find destination point of the first path segment (ignore the "start" node)
			Vector3 pointA = pt[0].Position;
			Vector3 pointB = pt[1].Position;
			Vector3 dir = (pointA-pointB).normalized;
			// pointC is one tile from the first node toward the second. It is inserted when an
			// interactive collider lies on that first segment.
			Vector3 pointC = pointA - dir*tileWidth;
			float segDistance = (pointA-pointB).magnitude;
			RaycastHit hit;		
			if (Physics.Raycast(pointB, dir, out hit, segDistance, interactiveLayers) && pointB != pointC) {
				PathNode nodeC = findNode(pointC);
				if (nodeC != null) {
					pt.Insert(1, nodeC);		// inserted node will not display a NavigationFoot, but will direct path
				}
			}
		}

		// Restores the goal when trailing nodes were dropped as collinear. goalNode null would
		// throw here.
		if (optCounter != 0 && pt[pt.Count-1].Position != goalNode.Position) {
			pt.Add(goalNode);	
		}
		
		tempPath = pt;
	}

}
