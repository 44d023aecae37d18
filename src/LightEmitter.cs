/*
 * Traces a light beam from the emitter and draws it through a SequentialLineRenderer, retracing
 * about every 0.1 s while _on is set. The beam is raycast segment by segment. Objects on layer 30
 * either stop it at a LightSensor, which gets lit, or turn it by 90 degrees; anything else ends
 * it. _activeSensor remembers the sensor last lit, so it can be turned off when the beam misses or
 * the emitter goes off. Each switch handler flips _on.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightEmitter : InteractableObject
{
	public bool _on = true;
	SequentialLineRenderer _tubeRenderer;
	public LayerMask _collisionLayers;
	List<Vector3> _lightPoints;
	float _timePassed;
	LightSensor _activeSensor;

	void Start()
	{
		_tubeRenderer = GetComponentInChildren<SequentialLineRenderer>();
	}

	public override void update()
	{
		// _timePassed grows only in the last branch, so a trace runs on the first frame past 0.1 s
		// and then resets the timer.
		if(_timePassed > 0.1f && _on)
		{
			bool active = true;
			_lightPoints = new List<Vector3>();
			_lightPoints.Add(new Vector3(transform.position.x, 1.5f, transform.position.z));
			Transform lightStart = transform;
			bool alongForward = true;
			bool sensorHit = false;
			while(active)
			{
				Ray ourRay;
				if(alongForward)
				{
					ourRay = new Ray(new Vector3(lightStart.position.x, 1, lightStart.position.z), lightStart.forward); 
				}
				else
				{
					ourRay = new Ray(new Vector3(lightStart.position.x, 1, lightStart.position.z), lightStart.right);
				}
				
				RaycastHit hit;
				// Each segment casts at height 1, up to 25 units, against _collisionLayers. A miss
				// ends the loop without adding an endpoint, so the drawn beam stops at the last
				// turn.
				Physics.Raycast(ourRay, out hit, 25, _collisionLayers);
				if(hit.collider == null)
				{
					break;
				}
				if(hit.collider.gameObject.layer == 30)
				{
					
					LightSensor tempSens = hit.collider.GetComponent<LightSensor>();
					if(tempSens)
					{
						// A sensor already lit is not hit again, but still counts as sensorHit so
						// it stays on.
						if(tempSens._lit == false)
						{
							tempSens.lightHit();
							_activeSensor = tempSens;
						}
						sensorHit = true;
						_lightPoints.Add(new Vector3(hit.point.x, 1, hit.point.z));
						active = false;
						break;
					}
					// The reversed ray direction, snapped to the grid, picks the turn. Arriving
					// along the piece's forward continues along its right; arriving along its
					// right continues along its forward; any other face stops the beam there.
					Vector3 ray = -ourRay.direction;
					ray = new Vector3(Mathf.Round(ray.x), 0, Mathf.Round(ray.z));
					if(ray == hit.transform.forward)
					{
						Vector3 newRayPos = hit.transform.position + hit.transform.right*0.3f;
						newRayPos = new Vector3(newRayPos.x, 1.5f, newRayPos.z);
						_lightPoints.Add(new Vector3(hit.transform.position.x, 1.5f, hit.transform.position.z));
						lightStart = hit.collider.transform;
						alongForward = false;
					}
					else if(ray == hit.transform.right)
					{
						Vector3 newRayPos = hit.transform.position + hit.transform.forward*0.3f;
						newRayPos = new Vector3(newRayPos.x, 1.5f, newRayPos.z);
						_lightPoints.Add(new Vector3(hit.transform.position.x, 1.5f, hit.transform.position.z));
						lightStart = hit.collider.transform;
						alongForward = true;
					}
					else
					{
						_lightPoints.Add(new Vector3(hit.point.x, 1, hit.point.z));
						active = false;
					}
				}
				else
				{
					_lightPoints.Add(new Vector3(hit.point.x, 1, hit.point.z));
					active = false;
				}
			}
			if(!sensorHit)
			{
				if(_activeSensor != null)
				{
					_activeSensor.lightOff();
					_activeSensor = null;
				}
			}
			Vector3[] points = new Vector3[_lightPoints.Count];
			for(int i = 0; i < _lightPoints.Count; i++)
			{
				points[i] = _lightPoints[i];
			}
			_tubeRenderer.setPoints(points);
			_timePassed = 0;
		}
		else if(_on == false)
		{
			// A single point gives the renderer no segments, so the beam disappears, and any lit
			// sensor is turned off.
			Vector3[] points = new Vector3[1];
			points[0] = Vector3.zero;
			_tubeRenderer.setPoints(points);
			if(_activeSensor != null)
			{
				_activeSensor.lightOff();
				_activeSensor = null;
			}
		}
		else
		{
			_timePassed += Time.deltaTime;
		}
		
	}

	public override bool onSwitchEnter()
	{
		flash(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z));
		_on = !_on;
		return true;
	}
	
	/// <summary>
	/// Exit flips _on without a flash, so an enter followed by an exit returns to the starting
	/// state.
	/// </summary>
	public override bool onSwitchExit()
	{
		_on = !_on;
		return true;
	}
	
	public override bool onSwitchToggle()
	{
		flash(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z));
		_on = !_on;
		return true;
	}
}
