using UnityEngine;

/// <summary>
/// Base for finding routes between path endpoints.
/// </summary>
public abstract class MapPathfinder : MonoBehaviour
{
	/// <summary>
	/// Gets the route from the current path to the target.
	/// </summary>
	public virtual PathRoute GetRoute(PathList paths, LandmarkPath currentPath, PathEndpoint target)
	{
		// The base class finds no route; subclasses must override.
		return null;
	}
}
