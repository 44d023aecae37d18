using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a group of paths.
/// </summary>
public class PathList : ScriptableObject
{
	/// <summary>
	/// The list of paths.
	/// </summary>
	private List<LandmarkPath> _paths;

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	private void Awake()
	{
		// Starts empty; paths are added with AddPath.
		_paths = new List<LandmarkPath>();
	}

	/// <summary>
	/// Gets the paths.
	/// </summary>
	/// <returns>
	/// The paths.
	/// </returns>
	public List<LandmarkPath> GetPaths()
	{
		// Returns the live list, so changes made by callers affect this object.
		return _paths;
	}

	/// <summary>
	/// Adds the path.
	/// </summary>
	/// <param name='path'>
	/// The path.
	/// </param>
	public void AddPath(LandmarkPath path)
	{
		_paths.Add(path);
	}
	
	/// <summary>
	/// Removes the path.
	/// </summary>
	/// <param name='path'>
	/// The path.
	/// </param>
	public void RemovePath(LandmarkPath path)
	{
		_paths.Remove(path);
	}
	
	/// <summary>
	/// Gets the path by name.
	/// </summary>
	/// <returns>
	/// The path by name.
	/// </returns>
	/// <param name='name'>
	/// Name.
	/// </param>
	public LandmarkPath GetPathByName(string name)
	{
		foreach(LandmarkPath path in _paths)
		{
			// Matches on the GameObject name and returns the first match, so duplicate names hide
			// later paths.
			if(path.gameObject.name == name)
			{
				return path;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the path at a given position
	/// </summary>
	/// <param name="pathIndex"> the position of the path</param>
	/// <returns></returns>
	public LandmarkPath GetPath(int pathIndex)
	{
		// Only the upper bound is checked; a negative index still throws.
		if( _paths.Count > pathIndex)
		{
			return _paths[pathIndex];
		}
		
		Debug.LogError("Region: trying to access a path that doesn't exist");
		return null;
	}
	
	/// <summary>
	/// Gets the position of the path start by index.
	/// </summary>
	/// <returns>
	/// The path position start.
	/// </returns>
	/// <param name='pathIndex'>
	/// Path index.
	/// </param>
	public Vector3 GetPathStartPosition(int pathIndex)
	{
		if(_paths.Count > pathIndex)
		{
			return _paths[pathIndex].GetStartPosition();
		}
		
		Debug.LogError("Region: trying to access a path that doesn't exist");
		// A bad index returns the zero vector after logging, which a caller cannot tell apart from
		// a real origin.
		return new Vector3();
	}

	/// <summary>
	/// Gets the position of the path end by index.
	/// </summary>
	/// <returns>
	/// The path position end.
	/// </returns>
	/// <param name='pathIndex'>
	/// Path index.
	/// </param>
	public Vector3 GetPathEndPosition(int pathIndex)
	{
		if(_paths.Count > pathIndex)
		{
			return _paths[pathIndex].GetEndPosition();
		}
		
		Debug.LogError("Region: trying to access a path that doesn't exist");
		return new Vector3();
	}
	
	/// <summary>
	/// Gets the paths that start with a given endpoint.
	/// </summary>
	/// <returns>
	/// The paths that start with the endpoint.
	/// </returns>
	/// <param name='endpoint'>
	/// The endpoint.
	/// </param>
	public List<LandmarkPath> GetPathsStartingWithEndpoint(PathEndpoint endpoint)
	{
		// Only this lookup returns null for a null endpoint; the others return matches against
		// null.
		if(endpoint == null)
		{
			return null;
		}

		List<LandmarkPath> outPaths = new List<LandmarkPath>();
		
		foreach(LandmarkPath path in _paths)
		{
			if(path._startPoint == endpoint)
			{
				outPaths.Add(path);
			}
		}
		
		return outPaths;
	}

	/// <summary>
	/// Gets the paths that end with a given endpoint.
	/// </summary>
	/// <returns>
	/// The paths that end with the endpoint.
	/// </returns>
	/// <param name='endpoint'>
	/// The endpoint.
	/// </param>
	public List<LandmarkPath> GetPathsEndingInEndpoint(PathEndpoint endpoint)
	{
		List<LandmarkPath> outPaths = new List<LandmarkPath>();
		
		foreach(LandmarkPath path in _paths)
		{
			if(path._endPoint == endpoint)
			{
				outPaths.Add(path);
			}
		}
		
		return outPaths;
	}
	
	/// <summary>
	/// Matches paths touching the endpoint at either end, in list order.
	/// </summary>
	public List<LandmarkPath> GetPathsForEndpoint(PathEndpoint endpoint)
	{
		List<LandmarkPath> outPaths = new List<LandmarkPath>();
		
		foreach(LandmarkPath path in _paths)
		{
			if(path._startPoint == endpoint || path._endPoint == endpoint)
			{
				outPaths.Add(path);
			}
		}
		
		return outPaths;
	}
	
	/// <summary>
	/// Gets the paths that have at least one endpoint matching at least one of 
	/// endpoints in the given path
	/// </summary>
	/// <returns>
	/// The neighboring paths.
	/// </returns>
	/// <param name='parentPath'>
	/// The path.
	/// </param>
	public List<LandmarkPath> GetNeighboringPaths(LandmarkPath parentPath)
	{
		List<LandmarkPath> outPaths = new List<LandmarkPath>();
		
		foreach(LandmarkPath path in _paths)
		{
			// The parent path always matches itself, so it is included in the result.
			if((parentPath._startPoint == path._startPoint) ||
			   (parentPath._startPoint == path._endPoint) ||
			   (parentPath._endPoint == path._startPoint) || 
			   (parentPath._endPoint == path._endPoint))
			{
				outPaths.Add(path);
			}
		}
		
		return outPaths;
	}
}
