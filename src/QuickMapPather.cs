using UnityEngine;
using System.Collections.Generic;



[AddComponentMenu("Region Map/Pathfinders/QuickPather")]
public class QuickMapPather : MapPathfinder {
	
	PathRoute _route;
	
    public void Awake()
	{
		// generate a path to the destination
		_route = ScriptableObject.CreateInstance<PathRoute>();
	}
	
	public override PathRoute GetRoute(PathList paths, LandmarkPath currentPath, PathEndpoint target)
	{
		// The same route object is reused and returned on every call, so a caller holding an
		// earlier route sees it overwritten.
		_route.Clear();
		_route.Init (target);
		List<LandmarkPath> closedSet = new List<LandmarkPath>();
		
		// Depth-first search: the first route found is returned, and it is not necessarily the
		// shortest.
		if (!TraversePath(currentPath, paths, _route, closedSet, target, null)) 
		{
			return null;	
		}
		
		return _route;
	}
	
	/// <summary>
	/// Traverses a path by the default conditions and checks whether it leads to a specified target.
	/// </summary>
	/// <returns>
	/// True if the target is reached, false otherwise; the route holds the traversed paths.
	/// </returns>
	private bool TraversePath(LandmarkPath pathToTest, PathList paths, PathRoute route, List<LandmarkPath> closedSet, PathEndpoint target, PathEndpoint lastEndpoint)
	{		
		// The closed set is never cleared on backtracking, so each path is tried at most once per
		// search, which stops cycles but can miss some routes.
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
				// Each endpoint's list includes pathToTest itself, so it is skipped here.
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
