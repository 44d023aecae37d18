//------------------------------------------------------------
// This script is the quest pather for the game. As new paths get introduced
// this pather just traverses new maps as needed. 
//------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Region Map/Pathfinders/Quickest Pather")]
public class QuickestPath : MapPathfinder 
{
	/// <summary>
	/// Cost maps for the best-first search, keyed by path; they are rebuilt on every GetRoute call.
	/// </summary>
	Dictionary<LandmarkPath, float> _bestPathCost;
	Dictionary<LandmarkPath, float> _heuristicCost;
	Dictionary<LandmarkPath, float> _totalCost;
	Dictionary<LandmarkPath, LandmarkPath> _cameFrom;

	PathRoute _route;

    public void Awake()
	{
		// generate a path to the destination
		_route = ScriptableObject.CreateInstance<PathRoute>();
	}

	public override PathRoute GetRoute(PathList paths, LandmarkPath currentPath, PathEndpoint target)
	{
		_route.Clear ();
		_route.Init (target);
		List<LandmarkPath> OpenSet = new List<LandmarkPath>();
		List<LandmarkPath> ClosedSet = new List<LandmarkPath>();

		_bestPathCost = new Dictionary<LandmarkPath, float>();
		_heuristicCost = new Dictionary<LandmarkPath, float>();
		_totalCost = new Dictionary<LandmarkPath, float>();
		_cameFrom = new Dictionary< LandmarkPath, LandmarkPath>();
		
		OpenSet.Add(currentPath);
		
		_bestPathCost.Add(currentPath, 0);
		// The heuristic is squared distance, so it grows much faster than the summed curve
		// lengths; the search then leans toward paths near the target rather than the strictly
		// shortest route.
		_heuristicCost.Add(currentPath, HeuristicCostBetween(currentPath, target));
		_totalCost.Add(currentPath, _bestPathCost[currentPath] + _heuristicCost[currentPath]);
		
		
		while(OpenSet.Count > 0){
			LandmarkPath path = FindLowestCostPath(OpenSet);
			// The goal test runs when a path is taken from the open set, not when it is first
			// added, so the lowest-cost path touching the target is the one returned.
			if(path._endPoint == target || path._startPoint == target)
			{				
				_route.AddPath(path);
				ReconstructPath(ref _route, path);
				// Reconstruction walks from the goal back to the start, so the route is reversed
				// to run from the current path outward.
				_route.Reverse();
				return _route;
			}
			OpenSet.Remove(path);
			ClosedSet.Add(path);
			
			// Neighbours come from the paths argument, and paths that are not open are skipped.
			List<LandmarkPath> neighboringPaths = paths.GetNeighboringPaths(path);
			foreach(LandmarkPath neighbor in neighboringPaths){
				if (ClosedSet.Contains(neighbor) || !neighbor.IsPathOpen())
				{
					//ignore
				}
				else {
				
				float tentativeBestPathCost = _bestPathCost[path] + DistanceBetween(path, neighbor);
				bool ConsiderAdding = false;
				if(!OpenSet.Contains(neighbor)){
					OpenSet.Add(neighbor);
					// A neighbour's heuristic is stored only once, the first time it enters the
					// open set, so re-adding it would throw on the duplicate key.
					_heuristicCost.Add(neighbor, HeuristicCostBetween(neighbor, target));
					ConsiderAdding = true;
				}
				else if(tentativeBestPathCost < _bestPathCost[neighbor]){ //if a better way is found
					ConsiderAdding = true;	
				}else{
					ConsiderAdding = false;
				}
				if(ConsiderAdding){
					if(_cameFrom.ContainsKey(neighbor)){
						_cameFrom[neighbor] = path;
					}else{
						_cameFrom.Add(neighbor, path);
					}
					
					if(_bestPathCost.ContainsKey(neighbor)){
						_bestPathCost[neighbor] = tentativeBestPathCost;
						_totalCost[neighbor] = _bestPathCost[neighbor] + _heuristicCost[neighbor];	
					}else{
						_bestPathCost.Add(neighbor, tentativeBestPathCost);
						_totalCost.Add(neighbor, _bestPathCost[neighbor] + _heuristicCost[neighbor]);	
					}
				}
				}
			}
		}

		return null;
	}
	
	/// <summary>
	/// Follows _cameFrom links until it reaches the start path, which has no entry. Recursion depth
	/// equals the route length.
	/// </summary>
	private void ReconstructPath(ref PathRoute route, LandmarkPath currentPath)
	{
		if(_cameFrom.ContainsKey(currentPath)){
			route.AddPath(_cameFrom[currentPath]);
			ReconstructPath(ref route, _cameFrom[currentPath]);
		}else{
			return;
		}
	}
	
	Vector3 GetPathMidpoint(LandmarkPath path)
	{
		Vector3 startPointPoint = path._startPoint.gameObject.transform.position;
		Vector3 distanceBetweenPath = (path._endPoint.gameObject.transform.position - path._startPoint.gameObject.transform.position);
		distanceBetweenPath *= (0.5f);
		return startPointPoint + distanceBetweenPath;
	}
	
	float HeuristicCostBetween(LandmarkPath path, PathEndpoint goal)
	{
		// Squared distance from the path midpoint to the goal: a midpoint 3 units across and 4 up
		// from the goal gives 25, not 5.
		return (goal.gameObject.transform.position - GetPathMidpoint(path)).sqrMagnitude;
	}
	
	float DistanceBetween(LandmarkPath a, LandmarkPath b)
	{
		// total guess for a
		return (a.GetCurve().GetCurveLength() * 0.5f + b.GetCurve().GetCurveLength() * 0.5f);
	}
	
	LandmarkPath FindLowestCostPath(List<LandmarkPath> paths)
	{
		float lowestCost = float.MaxValue;
		LandmarkPath lowestCostPath = null;
		foreach(LandmarkPath path in paths){
			// Every path in the open set has a _totalCost entry, so this lookup never misses.
			float cost = _totalCost[path];
			if(cost < lowestCost){ 
				lowestCost = cost;
				lowestCostPath = path;
			}
		}
		return lowestCostPath;
	}
	
		/// <summary>
	/// Traverses a path by the default conditions and checks whether it leads to a specified target.
	/// </summary>
	/// <returns>
	/// True if the target is reached, false otherwise; the route holds the traversed paths.
	/// </returns>
	private bool TraversePath(LandmarkPath pathToTest, PathList paths, PathRoute route, List<LandmarkPath> closedSet, PathEndpoint target, PathEndpoint lastEndpoint)
	{		
		if (closedSet.Contains (pathToTest)) return false;
		if (!pathToTest.IsPathOpen ()) return false;
		
		//Add ourselves to the path
		route.AddPath (pathToTest);
		closedSet.Add (pathToTest);
		
		//See if this is our target
		if (pathToTest._startPoint == target || pathToTest._endPoint == target)
		{
			return true;
		}
		
		//Try the connected paths on each end
		//We start at the entrance side first becuase then we traverse OUT to the castle then 
		//back to the connected paths. This makes more quick, straightforward paths in the long run
		if (lastEndpoint == null || pathToTest._startPoint != lastEndpoint) {
			List<LandmarkPath> startChildPaths = paths.GetPathsForEndpoint(pathToTest._startPoint);
			if (TraverseChildren (pathToTest, startChildPaths, paths, route, closedSet, target, true)) 
			{
				return true;
			}
		}
		
		if (lastEndpoint == null || pathToTest._endPoint != lastEndpoint)  {
			List<LandmarkPath> endChildPaths = paths.GetPathsForEndpoint(pathToTest._endPoint);
			if (TraverseChildren (pathToTest, endChildPaths, paths, route, closedSet, target, false))
			{
				return true;
			}
		}
		
		//Nothing good, remove ourselves and return false
		route.RemovePath(pathToTest);
		return false;
	}
	
	private bool TraverseChildren(LandmarkPath pathToTest, List<LandmarkPath> startChildPaths, PathList paths, PathRoute route, List<LandmarkPath> closedSet, PathEndpoint target, bool useStart)
	{
		if (startChildPaths != null && startChildPaths.Count > 0)
		{
			foreach (LandmarkPath startPath in startChildPaths)
			{
				if (startPath != pathToTest)
				{
					PathEndpoint start;
					if (useStart) {
						start = pathToTest._startPoint;
					} else {
						start = pathToTest._endPoint;
					}
					if (TraversePath(startPath, paths, route, closedSet, target, start))
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
}
