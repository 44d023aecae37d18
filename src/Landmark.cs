using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ("Region Map/Landmark")]
public class Landmark : PathEndpoint
{
	// Name of the actual landmark.
	public string _landmarkName;
	
	// Describes the landmark and its contents
	public string _landmarkDescription;		
		
	// The picture of the level when displaying it
	public Texture _landmarkIcon;
	
	// List of levels that live in the location
	private List<MazeLevel> _levels;
	
	// Start of the landmark (must match start of maze level's beginning)
	public Vector3 _startPosition;
	
	// Entrance of the landmark (must match startPosition of linking path's end)
	public Vector3 _entrancePos;
	
	public void OnDestroy ()
	{
	    // Unlike InterestObject, this assumes a renderer is present.
	    if (renderer.material)
	        Object.Destroy(renderer.material);
	}
	
	public void InitializeLandmark()
	{
		// Create that "transfer" node
		GameObject entrance 		= new GameObject();
		entrance.name 				= gameObject.name + "_Indirection";
		entrance.transform.parent 	= gameObject.transform.parent;
		entrance.transform.position = _entrancePos;
		
		_levels 					= new List<MazeLevel>();
		
		// Clean up it's children
		foreach( InterestObject obj in gameObject.transform.GetComponentsInChildren<InterestObject>() )
		{
			// Move it to the Indirection Node
			obj.gameObject.transform.parent 	= entrance.transform;
		}
		
		// Add all levels
		foreach( MazeLevel level in gameObject.transform.GetComponentsInChildren<MazeLevel>() )
		{
			_levels.Add( level );
		}
		
		// If we have no icon, let's make him one
		if( _landmarkIcon == null )
		{
			_landmarkIcon = AssetLoader.Load( "Textures/BlankTexture", typeof(Texture) ) as Texture;
		}
		
		// Assign it the texture
		renderer.material.mainTexture 	= _landmarkIcon;
	}
	
	/// <summary>
	/// Gets the entrance portion of the landmark.
	/// </summary>
	/// <returns>
	/// The entrance object.
	/// </returns>
	public PathEndpoint GetEntrance()
	{
		// Looks up a sibling named "<name>_entrance", which differs from the "_Indirection" node
		// created in InitializeLandmark.
		Transform entrance 				= transform.parent.FindChild( gameObject.name + "_entrance" );
		if( entrance == null )
		{
			return null;
		}
		
		return entrance.gameObject.GetComponent<PathEndpoint>();
	}
	
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Checks/Returns whether this landmark has any levels
	/// </summary>
	/// <returns>
	/// Whether has levels.
	/// </returns>
	public bool HasLevels()
	{
		if( _levels == null || _levels.Count == 0 )
		{
			return false;
		}
		
		return true;
	}
	/// <summary>
	/// Checks/Returns whether this landmark has any playable levels
	/// </summary>
	/// <returns>
	/// Whether has playable levels.
	/// </returns>
	public bool HasPlayableLevels()
	{
		if( _levels == null || _levels.Count == 0 )
		{
			return false;
		}
		
		foreach( MazeLevel level in _levels )
		{
			// Levels with a negative order number are excluded from playability, progress and
			// boasting counts.
			if( level._orderNumber >= 0 && level.CanEnterMaze( this ) )
			{
				return true;
			}
		}
		
		return false;
	}
	
	public List<MazeLevel> GetLevels()
	{
		return _levels;
	}
	
	// Returns the maze that goes with the level...
	public MazeLevel GetLevelByOrder( int order )
	{
		foreach( MazeLevel maze in _levels )
		{
			if( maze._orderNumber == order )
			{
				return maze;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Sets the entrance position.
	/// </summary>
	/// <param name='entrancePos'>
	/// Entrance position.
	/// </param>
	public void SetEntrancePosition( Vector3 entrancePos )
	{
		_entrancePos = entrancePos;
	}
	
	/// <summary>
	/// Gets the entrance position.
	/// </summary>
	/// <returns>
	/// The entrance position.
	/// </returns>
	public Vector3 GetEntrancePosition()
	{
		return _entrancePos;
	}
	
	/// <summary>
	/// Sets the start position.
	/// </summary>
	/// <param name='startPos'>
	/// Start position.
	/// </param>
	public void SetStartPosition( Vector3 startPos )
	{
		_startPosition = startPos;
	}
	
	/// <summary>
	/// Gets the start position.
	/// </summary>
	/// <returns>
	/// The start position.
	/// </returns>
	public Vector3 GetStartPosition()
	{
		return _startPosition;
	}
	
	
	/// <summary>
	/// Checks to see if all levels have been played at least once
	/// </summary>
	public bool AllLevelsHaveBeenPlayed()
	{
		// A landmark with no levels counts as fully played.
		if( _levels == null || _levels.Count <= 0 )
		{
			return true;
		}
		
		foreach( MazeLevel level in _levels )
		{
			if( level._orderNumber >= 0 && ! level.HasBeenPlayed() ) 
			{
				return false;
			}
		}
		return true;
	}
	
	public bool AreAllLevelsFinished()
	{
		if( _levels == null || _levels.Count <= 0 )
		{
			return true;
		}
		foreach( MazeLevel level in _levels )
		{
			if( level._orderNumber >= 0 && level.GetProgress() < 1.0f ) 
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool UpdateNewlyUnlocked()
	{
		bool foundLocked = false;
		foreach( MazeLevel level in _levels )
		{
			// Unlocks every locked level whose condition now passes; true only if at least one was
			// unlocked by this call.
			if( level._isLocked && level.CanEnterMaze( this ) )
			{
				level._isLocked = false;
				foundLocked = true;
			}
		}
		return foundLocked;
	}
	
	public float GetLandmarkProgress()
	{
		// Returns -1 when there is nothing to measure, so the region average can skip this
		// landmark; throws if InitializeLandmark has not run.
		if( _levels.Count <= 0 )
		{
			return -1;
		}
		
		int count = 0;
		float result = 0;
		
		foreach( MazeLevel level in _levels )
		{
			if( level._orderNumber >= 0 )
			{
				result += level.GetProgress();
				count++;
			}
		}
		
		if( count <= 0 )
		{
			return -1;
		}
		
		// A plain mean over counted levels: progresses of 1.0 and 0.5 give 0.75.
		result = result / count;
		
		return result;
	}
	
	public int GetTotalLandmarkBoastings()
	{
		int totalBoastings = 0;
		foreach( MazeLevel level in _levels )
		{
			if( level._orderNumber >= 0 )
			{
				totalBoastings += level.GetNumBoastings();
			}
		}
		
		return totalBoastings;
	}
	
	public int GetLandmarkBoastingsCompleted()
	{
		int totalBoastings = 0;
		foreach( MazeLevel level in _levels )
		{
			if( level._orderNumber >= 0 )
			{
				totalBoastings += level.GetBoastingsCompleted();
			}
		}
		
		return totalBoastings;
	}
}
