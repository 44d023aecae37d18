using UnityEngine;
using System.Collections.Generic;

public static class AStarHelper
{
	
	/// <summary>
	/// True for a null node or one flagged Invalid. Distance and the heuristic give unusable costs
	/// for such nodes.
	/// </summary>
	public static bool Invalid<T>(T inNode) where T : IPathNode<T>{
		if (inNode == null || inNode.Invalid) {
			return true;
		}
		return false;
	}


	private static float Distance<T>(T start, T goal) where T : IPathNode<T>{
		if (Invalid (start) || Invalid (goal)) {
			return float.MaxValue;
		}

		return Vector3.Distance(start.Position, goal.Position);
	}

	//returns heuristic cost from start node to each of its neighbors,
	//in order to properly guide our A* pathfinding algorithm.
	private static float HeuristicCostEstimate<T>(T start, T goal) where T : IPathNode<T>{

		if (Invalid (start) || Invalid (goal)) {
			// Infinite cost keeps invalid nodes from ever being picked as lowest score.
			return Mathf.Infinity;
		}

		//return straight-line distance plus both node weights as heuristic cost estimate
		return Distance(start, goal) + start.weight + goal.weight;
	}
	

	private static T LowestScore<T>(List<T> openset, Dictionary<T, float> scores) where T : IPathNode<T>
	{
		int openSetIndex = 0;
		float score = float.MaxValue;
		for (int i = 0; i < openset.Count; i++) {
			// Ties go to the later entry, because only strictly greater scores are skipped.
			if (scores[openset[i]] > score) {
				continue;
			}
			
			openSetIndex = i;
			score = scores[openset[i]];
		}

		return openset[openSetIndex];
	}


	//takes in 2 nodes, one used as the starting point, and the other used to end our search, and returns a
	//path of nodes, that represents the list of nodes a pawn will go through to get from his node to the
	//target node.
	public static List<T> Calculate<T>(T start, T goal) where T : IPathNode<T>{
		// Linear lists make Contains and Remove O(n) per step, so the search is quadratic in
		// explored nodes.
		List<T> visited = new List<T>();
		List<T> openPath = new List<T> ();
		openPath.Add (start);

		Dictionary<T, T> came_from = new Dictionary<T, T>(); //this holds our "best-steps-off" path for each node, so that we can easiy re-trace the steps backwards
		
		Dictionary<T, float> g_score = new Dictionary<T, float>(); //holds the score for each node (cost to move to that node)
		g_score [start] = 0;
		
		Dictionary<T, float> h_score = new Dictionary<T, float>(); //holds the heuristic estimate for each node (estimated cost of path from each node to end node)
		h_score[start] = AStarHelper.HeuristicCostEstimate(start, goal);
		
		Dictionary<T, float> f_score = new Dictionary<T, float>(); //holds fScore for each node, which is the total cost of the node (fScore=hScore+gScore)
		f_score[start] = h_score[start];

		//find best cost path(s) to goal node from start node
		while (openPath.Count != 0) {
			T current = LowestScore(openPath, f_score);
			if(current.Equals (goal)){
				List<T> result = new List<T>();
				ReconstructPath(came_from, current, ref result);
				return result;
			}
			
			openPath.Remove (current);
			visited.Add (current);
			
			foreach(T next in current.Connections){
				// Null connections, left where door links were cut, are skipped through Invalid.
				if(Invalid (next) || visited.Contains(next)) continue;
				
				float possible_g_score = g_score[current] + AStarHelper.Distance(current, next);
				bool pathBetterThanPrevious = false;
				if(!openPath.Contains(next)) {
					openPath.Add (next);
					pathBetterThanPrevious = true;
				} else if(possible_g_score < g_score[next]){
					pathBetterThanPrevious = true;
				}
				
				if(pathBetterThanPrevious) {
					came_from[next] = current;
					g_score[next] = possible_g_score;
					h_score[next] = AStarHelper.HeuristicCostEstimate(next, goal);
					f_score[next] = g_score[next] + h_score[next];
				}
			}
		}
		//return failure
		return null;
	}

	// This function returns a path of path nodes (consecutive from "start-node"
	// to the path node nearest the target)
	private static void ReconstructPath<T>(Dictionary<T, T> came_from, T current_node, ref List<T> result) where T : IPathNode<T>{
		// Recurses from the goal back to start, which has no entry, so the list comes out
		// start-first. Deep paths deepen the stack.
		if (came_from.ContainsKey(current_node)) {
			AStarHelper.ReconstructPath(came_from, came_from[current_node], ref result);
			result.Add(current_node);
			return;
		}
		
		result.Add (current_node);
	}
}
