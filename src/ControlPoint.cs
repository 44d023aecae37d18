using UnityEngine;

[AddComponentMenu ("Region Map/Control Point")]
[ExecuteInEditMode]

/*
 * ControlPoint - a wrapper for a Bezier control point, because managing them as a list is a bit of a pain in the ass.
 */
public class ControlPoint : MonoBehaviour 
{
	// Our pointer to the path that we live inside
	LandmarkPath _path		= null;
	
	// What slot in the controlpoint array do we live inside?
	int _controlPointIndex	= 0;
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Stays inert until SetupControlPoint has linked it to a path.
		if( _path == null )
		{
			return;
		}
		
		// Flattening the height first means the path always receives the point at the shared
		// object height.
		UpdatePosition();
		
		// ExecuteInEditMode runs this in the editor as well, so dragging the point reshapes the
		// curve live.
		_path.SetControlPoint( gameObject.transform.position, _controlPointIndex );
	}
	
	// Tell us when and where to live!
	public void SetupControlPoint( LandmarkPath path, int index )
	{
		_path = path;
		_controlPointIndex = index;
	}
	
	public void UpdatePosition()
	{
		// Update the y
		gameObject.transform.position = new Vector3( gameObject.transform.position.x, Region.OBJECT_HEIGHT, gameObject.transform.position.z );
	}
}
