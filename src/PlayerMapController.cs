/*
 * Moves the player's model along region map paths toward a chosen landmark and tells listeners
 * when it arrives. SetTarget asks the MapPathfinder for a route from the current path to the
 * target's entrance, and MapUpdate then advances along it, copying the route's current path and
 * position back into this object. With no ready route, MapUpdate instead places the player at the
 * stored position on the current path. InitializeForMap must run first, because it finds the
 * "model" child that the animator calls and ResetForMap depend on.
 */
using UnityEngine;

[AddComponentMenu ("Region Map/Player Map Controller")]
[RequireComponent (typeof (MapPathfinder))]
[RequireComponent (typeof (CharacterData))]

public class PlayerMapController : MapEventSubject
{
	/// <summary>
	/// The offset is added to the height of every path position, and the tilt is applied as an x
	/// rotation after the heading.
	/// </summary>
	public float _playerMapOffset			= 0;
	public float _runSpeed					= 0;
	public float _playerTilt				= 0;
	
	Landmark _targetLandmark				= null;
	
	// Local pointer to our curve
	LandmarkPath _currentPath				= null;
	float _currentPathPosition				= 0;
	PathRoute _currentRoute					= null;
	/// <summary>
	/// Set once the player is placed without a route or reaches the route's end; while true,
	/// MapUpdate returns early unless it is forced.
	/// </summary>
	bool _arrivedYet						= false;
	
	private Transform model;

	//----------------------
	// Start 
	//----------------------	
	void Start () 
	{
		
	}
	
	//========================================================
	#region ACCESSORS 
	public float GetPathPosition()
	{
		return _currentPathPosition;
	}
	
	public LandmarkPath GetCurrentPath()
	{
		return _currentPath;
	}
	#endregion
	//========================================================
	
	
	
	//========================================================
	#region INITIALIZATION 
	public void InitializeForMap()
	{
		InitializeSubject();
		InitializeBaseCharacter();
		GetAnimator().Play( "idle" );
		_arrivedYet = false;
		_currentPathPosition = 0;
		_currentRoute = null;
		// Runs last so it sees the model found above and the cleared route; its forced update puts
		// the player at position 0 of the current path, if one is set.
		ResetForMap();
	}
	
	public void ResetForMap()
	{
		gameObject.transform.localScale 	= Vector3.one;
		gameObject.transform.eulerAngles 	= Vector3.zero;
		
		Transform model 					= GetModel();
		model.localScale 					= new Vector3( 1, 1, 1 );
		model.eulerAngles 					= Vector3.zero;
		model.localPosition					= Vector3.zero;
		
		gameObject.transform.localScale 	= Vector3.one;
		// The position is zeroed, but the forced MapUpdate below moves the player back onto the
		// current path when there is one.
		gameObject.transform.position 		= Vector3.zero;
		gameObject.transform.eulerAngles 	= new Vector3( _playerTilt, 0, 0 );
		
		
		MapUpdate( true );
	}
	
	public void DeinitializeForMap()
	{
	}

	#endregion
	//========================================================
	
	
	
	//========================================================
	#region UPDATES
	public void MapUpdate( bool forceUpdate = false )
	{
		if( _arrivedYet && ! forceUpdate )
		{
			return;
		}
		
		if( _currentPath == null )
		{
			return;
		}
		
		Vector3 oldPosition = gameObject.transform.position;
		Vector3 newPosition;
		if( _currentRoute != null && _currentRoute.IsReady() )
		{
			newPosition = MoveAlongRoute();
		}
		else
		{
			newPosition = _currentPath.GetCurve().GetPosition( _currentPathPosition );
			// Without a ready route the player is placed directly and counts as arrived, so later
			// calls do nothing until one is forced.
			_arrivedYet = true;
		}
		
		// When the player has not moved, this delta is zero, and the check below keeps the
		// previous rotation.
		Vector3 facing = newPosition - oldPosition;
		facing.Normalize();
		
		newPosition = new Vector3( newPosition.x, newPosition.y + _playerMapOffset, newPosition.z );
		gameObject.transform.position = newPosition;
		
		if( facing.sqrMagnitude != 0 )
		{
			// Atan2(x, z) gives the yaw from +z toward +x; for example, facing (1, 0, 0) gives 90
			// degrees. Both rotations are about world axes, so the tilt ignores the heading.
			float angle = Mathf.Atan2( facing.x, facing.z ) * Mathf.Rad2Deg;
			gameObject.transform.eulerAngles = Vector3.zero;
			gameObject.transform.Rotate( new Vector3( 0, angle, 0 ), Space.World );
			gameObject.transform.Rotate( new Vector3( _playerTilt, 0, 0 ), Space.World );
		}
		
		// The route is dropped here, so a later SetTarget for the same landmark builds a new one.
		if( ! _arrivedYet && IsAtDestination() )
		{
			// We are at our curve
			GetAnimator().Play( "idle" );
			_currentRoute = null;
			_arrivedYet = true;
			
			MapEvent arrivedEvent 		= MapSystem.GetInstance().GetNextMapEvent();
			arrivedEvent.Init( MapEventType.PlayerArrived );
			arrivedEvent.SetSource( this );
			arrivedEvent.SetObject( _targetLandmark );
			NotifyListeners( arrivedEvent, true );
		}
	}
	
	public Vector3 MoveAlongRoute()
	{
		Vector3 newPosition = _currentRoute.Move( _runSpeed );
		// The route can move onto other paths, and copying them back lets the next SetTarget start
		// from where the player stands.
		_currentPath = _currentRoute.GetCurrentPath();
		
		if( _currentPath == null )
		{
			Debug.LogError("Path is now null");
		}
		
		_currentPathPosition = _currentRoute.GetCurrentPosition();
		
		return newPosition;
	}
	#endregion
	//========================================================
	
	//========================================================
	#region TARGETING
	// Changes the target landmark that the route should be read from
	public void SetTarget( PathList paths, Landmark target )
	{
		// Calls for the target already being pursued are ignored, so progress along the route is
		// kept.
		if( _currentRoute == null || _currentRoute.GetTarget() != target )
		{
			_arrivedYet = false;
			_targetLandmark = target;
			
			MapPathfinder pathFinder = gameObject.GetComponent<MapPathfinder>();
			
			// Generate a path from scratch
			_currentRoute = pathFinder.GetRoute( paths, _currentPath, target.GetEntrance() );
			
			if( _currentRoute != null )
			{
				GetAnimator().CrossFade( "walk" );
				
				// Tell the route how to get there (what path you're on and what percentage)
				_currentRoute.InitializeForMovement( _currentPathPosition );
			}
			else
			{
				// With no route, the next MapUpdate finds no ready route and marks the player as
				// arrived.
				GetAnimator().CrossFade( "idle" );
			}
		}
	}
	
	// Changes the current path (and corresponding percent) that the player is moving along, caused usually by running events
	// in the most recently drawn region
	public void SetCurrentPath( LandmarkPath path, float position = 0 )
	{
		_currentPath = path;
		if( _currentPath == null )
		{
			Debug.LogError("Path is now null");
		}
		_currentPathPosition = position;
		_arrivedYet = false;
		// The forced update places the player on the new path at once.
		MapUpdate( true );
	}
	#endregion
	//========================================================
	
	public bool IsAtDestination()
	{
		// If we don't have a current route or one that's in progress, obviously we haven't arrived at the destination
		if( _currentRoute == null || ! _currentRoute.IsReady() )
		{
			return false;
		}
		
		return _currentRoute.IsAtDestination();
	}
	
	//========================================================
	#region GENERAL FUNCTIONS AND DEFINITIONS 
	// Sets up the base character for use
	protected void InitializeBaseCharacter()
	{
		// GetModel, GetAnimator and ResetForMap all use this child transform.
		model = transform.Find( "model" );
		
		CharacterData characterData = gameObject.GetComponent<CharacterData>();
		
		characterData.ResetForNewArea();
	}
	
	//=============================================
	#region ACCESSORS 
	// Returns the player's model
	public Transform GetModel()
	{
		return model;
	}
	
	// Returns the model's animation
	public Animation GetAnimator()
	{
		return model.animation;
	}
	#endregion
	//=============================================
	#endregion
	//========================================================
}
