using UnityEngine;

[AddComponentMenu ("Region Map/Interest Point")]

/*
 * Represents a interestingness object node. Has no idea about logic, only serves as a target for animations and a place
 * for the player to visit. (can only be reached via paths, likewise, can only reach paths)
 * 
 * Right now, it's a thin wrapper for the path endpoint.
 */
public class InterestObject : PathEndpoint
{
	// What graphic should we use for the poi on our region map?
	public Texture _interestIcon;
	
	// Garbage collection
	public void OnDestroy ()
	{
	    // Touching renderer.material creates a per-object copy, which is destroyed here so it does
	    // not leak.
	    if ((renderer != null) && renderer.material)
	        Object.Destroy(renderer.material);
	}
}
