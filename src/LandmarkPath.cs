using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ("Region Map/Path")]
public class LandmarkPath : MonoBehaviour 
{
	public List<Vector3> _controlPoints;
	
	// Points at which the curve runs through (as opposed to the virtual control points, these are anchors)
	public PathEndpoint _startPoint;
	public PathEndpoint _endPoint;
	
	private float _maxPercentage = 0;
	
	public void InitializePath()
	{
		// Every path starts closed; opening is driven by SetMaxPercentage.
		_maxPercentage = 0;
		
		PathCurve curve = GetCurve();
		curve.Setup();
		curve.SetMaxPercentage( _maxPercentage );
		
		PathCurveRenderer curveRenderer	= gameObject.GetComponent<PathCurveRenderer>();
		if( curveRenderer == null )
		{
			return;
		}
		curveRenderer.Setup();
		
		// Reparameterised after renderer setup because it needs the renderer's step size.
		curve.Reparameterize( curveRenderer.stepSize );
		curveRenderer.RenderPath();
	}
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Returns the maximum percentage this path is drawn to
	/// </summary>
	/// <returns>
	/// The max percentage.
	/// </returns>
	public float GetMaxPercentage()
	{
		return _maxPercentage;
	}
	
	/// <summary>
	/// Sets the maximum percentage draw rate.
	/// </summary>
	/// <param name='percentage'>
	/// Percentage.
	/// </param>
	public void SetMaxPercentage( float percentage )
	{
		_maxPercentage = percentage;
		
		GetCurve().SetMaxPercentage( _maxPercentage );
		// Requires a PathCurveRenderer, unlike InitializePath, which tolerates its absence.
		GetCurveRenderer().RenderPath();
	}
	
	/// <summary>
	/// Checks to see if the path has completed its rendering
	/// </summary>
	public bool IsPathOpen()
	{
		// At or above 1 the path is open; strictly between 0 and 1 it is still opening.
		return _maxPercentage >= 1;
	}
	
	/// <summary>
	/// Checks to see if the path is in the process of opening
	/// </summary>
	public bool IsPathOpening()
	{
		return _maxPercentage > 0 && _maxPercentage < 1;
	}
	
	/// <summary>
	/// Gets the curve object from which points may be fetched
	/// </summary>
	public PathCurve GetCurve()
	{
		return gameObject.GetComponent<PathCurve>();
	}
	
	/// <summary>
	/// Gets the renderer that draws the curve
	/// </summary>
	public PathCurveRenderer GetCurveRenderer()
	{
		return gameObject.GetComponent<PathCurveRenderer>();
	}
	
	/// <summary>
	/// Returns the start position.
	/// </summary>
	/// <returns>
	/// The start position.
	/// </returns>
	public Vector3 GetStartPosition()
	{
		if( _startPoint == null )
		{
			// A missing endpoint reads as the origin rather than null.
			return Vector3.zero;
		}
		
		return _startPoint.gameObject.transform.position;
	}
	
	/// <summary>
	/// Returns the end position.
	/// </summary>
	/// <returns>
	/// The end position.
	/// </returns>
	public Vector3 GetEndPosition()
	{
		if( _endPoint == null )
		{
			return Vector3.zero;
		}
		
		return _endPoint.gameObject.transform.position;
	}
	
	/*
	***************************************************
	* SetControlPoint
	* 
	* Description
	* 
	* On an input and an index, sets the control point
	* for that path rope
	***************************************************
	*/
	public void SetControlPoint( Vector3 newPoint, int index )
	{
		// If our list and index are at least filled
		if( _controlPoints != null && _controlPoints.Count > index )
		{
			_controlPoints[ index ] = newPoint;
		}
	}
	
	/// <summary>
	/// Gets whether the landmark is the start point (-1), the end point (1) or neither (0)
	/// </summary>
	/// <param name='landmark'>
	/// Landmark.
	/// </param>
	public int ConnectionToLandmark( Landmark landmark )
	{
		// Reference comparison; a path whose ends are both this landmark reports -1.
		if( _startPoint == landmark )
		{
			return -1;
		}
		
		if( _endPoint == landmark )
		{
			return 1;
		}
		
		return 0;
	}
}
