using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a group of paths.
/// </summary>
public class PathRoute : ScriptableObject
{
	/// <summary>
	/// The list of paths.
	/// </summary>
	private List<LandmarkPath> _paths;
	
	/// <summary>
	/// The endpoint the route is meant to reach; it decides direction when only one path remains.
	/// </summary>
	private PathEndpoint _target;
	
	/// <summary>
	/// Target path.
	/// </summary>
	private LandmarkPath _lastPath;
	
	/// <summary>
	/// Current path.
	/// </summary>
	private LandmarkPath _currentPath;

	/// <summary>
	/// Current path index.
	/// </summary>
	private int _currentPathIndex;

	/// <summary>
	/// The last path position.
	/// </summary>
	private float _lastPathPosition;

	/// <summary>
	/// The current path position.
	/// </summary>
	private float _currentPathPosition;

	/// <summary>
	/// The move direction.
	/// </summary>
	private float _moveDirection;
	
	public void Init(PathEndpoint target)
	{
		_target = target;
	}

	public void Reverse()
	{
		List<LandmarkPath> newPaths = new List<LandmarkPath>();
		
		// Copies the paths in reverse order; the current index and position are not reset.
		for(int i = (_paths.Count - 1); i >= 0; --i)
		{
			newPaths.Add(_paths[i]);
		}
		
		_paths = newPaths;
	}

	/// <summary>
	/// Gets the paths.
	/// </summary>
	/// <returns>
	/// The paths.
	/// </returns>
	public List<LandmarkPath> GetPaths()
	{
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
	/// Checks to see if a route is ready to be enacted
	/// </summary>
	/// <returns>True if there is at least one path, false if not</returns>
	public bool IsReady()
	{
		return _paths.Count > 0;
	}
	
	/// <summary>
	/// Clears the path list for future pathfinding functions.
	/// </summary>
	public void Clear()
	{
		// Allocates a fresh list, so a list got earlier from GetPaths is no longer this route's
		// list.
		_paths = new List<LandmarkPath>();
		_currentPathPosition = 0;
		_currentPath = null;

		// clear the setup
		_paths.Clear();
	}

	/// <summary>
	/// Initializes for movement.
	/// </summary>
	public void InitializeForMovement(float currentProgress)
	{
		// A route with no paths is refused, so Move must not be called unless this succeeded.
		if(!IsReady())
		{
			Debug.LogError("PathRoute: trying to move without setting up route.");
			return;
		}

		_currentPathIndex = 0;		
		_currentPath = _paths[_currentPathIndex];
		
		_lastPathPosition = _currentPathPosition = currentProgress;

		_moveDirection = DirectionToGoal(GetNextPath());
	}

	/// <summary>
	/// +1 moves toward the path's end point, -1 toward its start.
	/// </summary>
	public int DirectionToGoal(LandmarkPath nextPath)
	{
		int dir = 0;

		// if we are still on our path
		if(nextPath != null)
		{
			// If the next path joins at our end point, go forward; otherwise it must join at our
			// start.
			if(_currentPath._endPoint == nextPath._startPoint || _currentPath._endPoint == nextPath._endPoint)
			{
				dir = 1;
			}
			else
			{
				dir = -1;
			}
		}
		// if we are the only path in our route
		else
		{
			// if the current point is on the "start" of path
			if(_currentPath._startPoint == _target)
			{
				dir = -1;
			}
			else
			{
				dir = 1;
			}
		}
		
		return dir;
	}

	/// <summary>
	/// Determines whether the next path is attached at its start.
	/// </summary>
	private bool IsNextAttachedAtStart(LandmarkPath nextPath)
	{
		// True if the next path is entered at its start point, so movement begins at position 0 on
		// it.
		return (_currentPath._endPoint == nextPath._startPoint || _currentPath._startPoint == nextPath._startPoint);
	}

	/// <summary>
	/// Move along the current path at the specified speed.
	/// </summary>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	public Vector3 Move(float speed)
	{
		// if the end of the path has been reached
		if (IsAtTemporaryDestination())
		{
			LandmarkPath newPath = GetNextPath();
			
			if(newPath != null)
			{				
				// if neighboring junction is at the start
				if(IsNextAttachedAtStart(newPath))
				{
					_currentPathPosition = 0;
				}
				else
				{
					// Entering at the far end starts from the full curve length and walks back.
					_lastPathPosition = _currentPathPosition = newPath.GetCurve().GetCurveLength();
				}

				// change paths
				_currentPath = newPath;
				_currentPathIndex++;
				
				_moveDirection = DirectionToGoal(GetNextPath());
				
				// Recursion continues immediately onto the new path within the same frame.
				return Move(speed);
			}
			// if there is no new path loaded
			else
			{
				return _currentPath.GetCurve().GetPosition(_currentPathPosition);
			}
		}
				
		// compute new position
		_lastPathPosition = _currentPathPosition;
		float moveDirection = _moveDirection;
		
		if(_lastPathPosition != 0)
		{
			// Dividing by the sign of the position flips direction when the position is negative,
			// e.g. -3 gives sign -1.
			moveDirection /= (_lastPathPosition / Mathf.Abs(_lastPathPosition));
		}

		_currentPathPosition += moveDirection * Mathf.Abs(speed) * Time.deltaTime;

		// if we cross zero, set it to zero
		if((_lastPathPosition < 0 && _currentPathPosition > 0) || (_lastPathPosition > 0 && _currentPathPosition < 0))
		{
			_currentPathPosition = 0;
		}

		return _currentPath.GetCurve().GetPosition(_currentPathPosition);
	}

	/// <summary>
	/// Determines whether this instance is at temporary destination (end of path).
	/// </summary>
	/// <returns>
	/// True if this instance is at temporary destination.
	/// </returns>
	private bool IsAtTemporaryDestination()
	{
		float progress = _currentPath.GetCurve().GetProgress(_currentPathPosition);

		if(_moveDirection > 0)
		{
			// Approximately allows for float error at the curve ends, e.g. 0.9999999 counts as the
			// end.
			return Mathf.Approximately(progress, 1) || progress >= 1;
		}
		
		return Mathf.Approximately(progress, 0) || progress <= 0;
	}

	/// <summary>
	/// Determines whether this instance is at last destination.
	/// </summary>
	/// <returns>
	/// True if this instance is at last destination.
	/// </returns>
	public bool IsAtDestination()
	{
		// Reached only when on the last path of the route and at its end in the current direction.
		return _currentPathIndex == (_paths.Count - 1) && IsAtTemporaryDestination();
	}

	/// <summary>
	/// Gets the next path.
	/// </summary>
	/// <returns>
	/// The next path.
	/// </returns>
	public LandmarkPath GetNextPath()
	{
		if(_paths.Count > (_currentPathIndex + 1))
		{
			return _paths[_currentPathIndex + 1];
		}
		
		return null;
	}

	/// <summary>
	/// Gets the current path.
	/// </summary>
	/// <returns>
	/// The current path.
	/// </returns>
	public LandmarkPath GetCurrentPath()
	{
		return _currentPath;
	}

	/// <summary>
	/// Gets the current position.
	/// </summary>
	/// <returns>
	/// The current position.
	/// </returns>
	public float GetCurrentPosition()
	{
		return _currentPathPosition;
	}
	
	/// <summary>
	/// Gets the target.
	/// </summary>
	/// <returns>
	/// The target.
	/// </returns>
	public PathEndpoint GetTarget()
	{
		return _target;
	}
	
	public void PrintRoute()
	{
		foreach(LandmarkPath path in _paths)
		{
			Debug.Log("Path: " + path.gameObject.name);
		}
	}
}
