/*
 * Edit-mode helper attached to a hotspot's proxy child. It binds to its parent hotspot and a UI
 * camera and converts between relative screen positions and world positions. On each edit-mode
 * frame it clamps the hotspot back onto the screen and to the expected depth. It also holds the
 * per-hotspot spree level and flags that ShapeBuilder reads when building a shape.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShapeEditorController : MonoBehaviour 
{


	#region Members

	public Hotspot _hotspot;
	private UICamera _builderCamera;

	public int _spreeLevel;
	public float _delay;

	public bool _isCumulative;
	public bool _isRandomlyCreated;

	#endregion

	// Use this for initialization
	public void Awake () 
	{

	}
	
	/// <summary>
	/// Binds to the Hotspot on the parent; with no parent, nothing is set.
	/// </summary>
	public void FindAndSetup () 
	{
		Transform parentTran = transform.parent;
		if ( parentTran != null )
		{
			Hotspot hotspot = parentTran.gameObject.GetComponent<Hotspot>();
			Setup( hotspot );
		}
	}

	public void Setup( Hotspot hotspot )
	{
		_hotspot = hotspot;
		
		// Uses an existing UICamera in the scene and sets it up; if there is none, asks
		// UICamera.GetInstance for one.
		UICamera uiCam = (UICamera)FindObjectOfType(typeof(UICamera));
		if ( ! uiCam )
		{
			// add a camera
			_builderCamera = UICamera.GetInstance();
		}
		else
		{
			_builderCamera = uiCam;
			_builderCamera.SetupCamera();
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if ( Application.isPlaying )
		{
			return;
		}

		if ( _hotspot == null )   
		{
			return;
		}
		
		Vector2 pos = GetRelativeScreenPosition();
		bool reset = false;
		// Clamps each axis to the range 0 to 1, so (1.2, -0.1) becomes (1, 0), and moves the
		// hotspot there.
		if ( pos.x < 0.0f )
		{
			reset = true;
			pos.x = 0.0f;
		}
		if ( pos.x > 1.0f)
		{
			reset = true;
			pos.x = 1.0f;
		}
		
		if ( pos.y < 0.0f )
		{
			reset = true;
			pos.y = 0.0f;
		}
		if ( pos.y > 1.0f)
		{
			reset = true;
			pos.y = 1.0f;
		}

		// Any depth other than 1001 also forces a reset, which recomputes the world position
		// through the camera at level 1.
		if ( _hotspot.gameObject.transform.position.z != 1001.0f )
		{
			reset = true;
		}		
		if ( reset )
		{
            SetRelativeScreenPosition( pos, 1.0f );
		}
	}

    public void SetRelativeScreenPosition(Vector2 pos, float level = 1.0f)
    {
		// Binds when the camera or hotspot is missing; this relies on the parent holding a
		// Hotspot.
		if (( _builderCamera == null ) || ( _hotspot == null ))
		{
			FindAndSetup();
		}
		
        _hotspot.gameObject.transform.position = _builderCamera.ConvertRelativeToWorldPosition( pos, level );
    }

	public Vector2 GetRelativeScreenPosition()
	{
		if (( _builderCamera == null ) || ( _hotspot == null ))
		{
			FindAndSetup();
		}

		return _builderCamera.ConvertUIWorldToRelativeScreen( _hotspot.gameObject.transform.position, 1.0f);
	}
}
