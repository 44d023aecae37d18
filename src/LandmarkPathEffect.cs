using UnityEngine;


[RequireComponent(typeof(LandmarkPath))]

// Used to évoke various small changes or notices on the LandmarkPath it's attached to, using
// events.
public class LandmarkPathEffect : MonoBehaviour, IMapEventHandler 
{
	// Listens for MapEvents
	public bool HandleMapEvent(MapEvent e)
	{
		// Every effect hears every map event; anything whose object is not this path's own
		// LandmarkPath is declined by returning false.
		if( e.GetObject() != gameObject.GetComponent<LandmarkPath>() )
		{
			return false;
		}
		
		switch( e.GetEventType() )
		{
			case MapEventType.OpenLandmarkPath: OpenPath(); break;
			default: break;
		}
		
		// True means the event was aimed at this path, even when its type has no handler here.
		return true;
	}
	
	public virtual void DoEffect()
	{
	}
	
	/// <summary>
	/// Empty hook; subclasses override it to react when the region asks this path to open.
	/// </summary>
	public virtual void OpenPath()
	{
	}
}
