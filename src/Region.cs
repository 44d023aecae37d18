using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ("Region Map/Region")]
/* Region
 * 
 * Represents a region of paths, landmarks, and other system entities. Can be triggered to update,
 * forces all its children landmarks and paths to be similarly locational. Works after a level 
 * has been played (doesn't proc updates immediately as its usually not yet in scene).
 * 
 * Order: Initialize Region, CheckForUnlockablePaths/Landmarks and displays
 */
public class Region : MapEventSubject 
{
	
	public static float OBJECT_HEIGHT = 0.5f;
	
	// Description of the area goes here
	public string _regionName;
	
	// Note: No landmarks may have the same name as the area
	
	// Graphic of the region to call up on the region map
	public Texture _regionBackground;
	
	// Symbol of the region to call up on the region map
	public Texture _mazeIcon;
	
	// Music to play while looking at the region map
	public AudioClip _regionMusic;
	
	// Every landmark that lives in the area. Point to the ones visible in-game!
	private List<Landmark> _landmarks;

	// List of paths with easy accessors
	private PathList _paths;
	
	// Garbage collection
	public void OnDestroy ()
	{
	    if (renderer.material)
	        Object.Destroy(renderer.material);
	}
	
	public void InitializeRegion()
	{
		InitializeSubject();
		
		_landmarks 					= new List<Landmark>();
		
		// Both children must exist or the loops throw.
		Transform landmarks			= transform.FindChild("Landmarks");
		Transform paths				= transform.FindChild("Paths");
		// Landmarks are initialised before paths so entrance nodes exist when paths are built.
		foreach( Landmark landmark in landmarks.GetComponentsInChildren<Landmark>() )
		{
			_landmarks.Add( landmark );
			landmark.InitializeLandmark();
		}
		
		_paths						= ScriptableObject.CreateInstance<PathList>();
		foreach( LandmarkPath path in paths.GetComponentsInChildren<LandmarkPath>() )
		{
			_paths.AddPath( path );
			path.InitializePath();
		}
		
		gameObject.renderer.material.shader = Shader.Find("Mobile/Diffuse");
	}
	
	
	/// <summary>
	/// Returns a list of all landmarks currently on the region map
	/// </summary>
	/// <returns>
	/// The landmarks.
	/// </returns>
	public List<Landmark> GetLandmarks()
	{
		return _landmarks;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Gets the list of paths that connect the landmarks
	/// </summary>
	public PathList GetPathList()
	{
		return _paths;
	}
	
	/// <summary>
	/// Returns the preset starting position for the player, or null if there's no start set
	/// </summary>
	public LandmarkPath GetPlayerSpawn()
	{
		// Found only by the fixed path name "PlayerStartPath".
		return _paths.GetPathByName( "PlayerStartPath" );
	}
	
	/// <summary>
	/// Returns the nearest landmark to the specified point - ignores Y-position, and only grabs landmarks
	/// closer than maxDistance
	/// </summary>
	/// <returns>
	/// The nearest landmark.
	/// </returns>
	/// <param name='position'>
	/// Position.
	/// </param>
	/// <param name='maxDistance'>
	/// Max distance.
	/// </param>
	public Landmark GetNearestLandmark( Vector3 position, float maxDistance )
	{
		// Compensate for perspective
		Vector3 offsetPosition	= position;
		// Distance is measured on the XZ plane only, so height differences never change which
		// landmark wins.
		offsetPosition.y 		= 0;
		
		float nearestDistance	= float.PositiveInfinity;
		Landmark closestLandmark= null;
		
		foreach( Landmark landmark in _landmarks )
		{
			Vector3 landmarkPosition	= landmark.transform.position;
			landmarkPosition.y			= 0;
			
			float distance				= Vector3.Distance( offsetPosition, landmarkPosition );
			
			// The first landmark found wins ties; with none within maxDistance the result is null.
			if( distance < nearestDistance && distance <= maxDistance )
			{
				nearestDistance			= distance;
				closestLandmark			= landmark;
			}
		}
		
		return closestLandmark;
	}
	
	
	/// <summary>
	/// Sets up effects - these should only be made once, and the managers they are hooked into should
	/// link with the same eventsystem throughout the game
	/// </summary>
	public void SetupEffects( MapEventSubject eventCreator )
	{
		foreach( Landmark landmark in _landmarks )
		{
			foreach( LandmarkEffect effect in landmark.GetComponents<LandmarkEffect>() )
			{
				// Each effect listens to both the given creator and this region, so it receives
				// player and region events alike.
				eventCreator.AddListenerImmediate( effect );
				AddListenerImmediate( effect );
			}
		}
		
		foreach( LandmarkPath path in _paths.GetPaths() )
		{
			foreach( LandmarkPathEffect effect in path.GetComponents<LandmarkPathEffect>() )
			{
				eventCreator.AddListenerImmediate( effect );
				AddListenerImmediate( effect );
			}
		}
	}	
	
	
	//========================================================
	#region MAPPING 
	/// <summary>
	/// Checks to see if and displays any landmarks that are available to visit...
	/// </summary>
	public void CheckForUnlockablePaths()
	{
		// Check for new Landmarks
		foreach( Landmark landmark in _landmarks )
		{
			// If the landmark has no unlocked levels, its still not available
			if( ! landmark.HasPlayableLevels() )
			{					
				// Send an event telling the manager it needs to block it
				MapEvent lockedEvent 		= MapSystem.GetInstance().GetNextMapEvent();
				lockedEvent.Init( MapEventType.LandmarkLocked );
				lockedEvent.SetSource( this );
				lockedEvent.SetTarget( landmark );
				NotifyListeners( lockedEvent, true );
			}
			// Otherwise, it needs to SHOW itself
			else
			{
				MapEvent unlockedEvent 		= MapSystem.GetInstance().GetNextMapEvent();
				unlockedEvent.Init( MapEventType.LandmarkUnlocked );
				unlockedEvent.SetSource( this );
				// The event's object reports whether any level was newly unlocked.
				unlockedEvent.SetObject( landmark.UpdateNewlyUnlocked() );
				unlockedEvent.SetTarget( landmark );
				NotifyListeners( unlockedEvent, true );
			}
			
			// Find immediate paths involving the landmark so we can reveal them
			List<LandmarkPath> immediatePaths	= _paths.GetPathsStartingWithEndpoint( landmark );
			
			// Include its entrance as well
			List<LandmarkPath> internalPaths	= _paths.GetPathsStartingWithEndpoint( landmark.GetEntrance() );
			
			// Both lists may be null, leaving nothing to open. When only the first is null, the
			// entrance list is iterated directly.
			if( immediatePaths == null )
			{
				// When the entrance list is empty or absent, only the landmark's own paths remain.
				immediatePaths				= internalPaths;
			}
			else if( internalPaths != null )
			{
				// Include the internals
				immediatePaths.AddRange( internalPaths );
			}
			
			// For each path, we can request it by event - because it CAN be opened since at least one 
			// level is available
			foreach( LandmarkPath path in immediatePaths ?? new List<LandmarkPath>() )
			{
				MapEvent openPathEvent 		= MapSystem.GetInstance().GetNextMapEvent();
				openPathEvent.Init( MapEventType.OpenLandmarkPath );
				openPathEvent.SetSource( this );
				openPathEvent.SetObject( path );
				NotifyListeners( openPathEvent, true );
			}
		}
	}
	
	/// <summary>
	/// Returns the progress of the region [0-1]
	/// </summary>
	/// <returns>
	/// The region progress.
	/// </returns>
	public float GetRegionProgress()
	{
		float result = 0;
		int count    = 0;
		
		foreach( Landmark landmark in _landmarks )
		{
			float progress = landmark.GetLandmarkProgress();
			// Landmarks reporting -1 (no counted levels) are left out of the average rather than
			// counted as 0.
			if( progress >= 0 )
			{
				result += progress;
				count++;
			}
		}
		
		if( count <= 0 )
		{
			// With no measurable landmark the region reports 0.
			return 0;
		}
		
		result = result / count;
		
		return result;
	}
	
	public int GetRegionBoastingsCompleted()
	{
		int boastingsCompleted = 0;
		
		foreach( Landmark landmark in _landmarks )
		{
			boastingsCompleted += landmark.GetLandmarkBoastingsCompleted();
		}
		
		return boastingsCompleted;
	}
	#endregion
	//========================================================
}
