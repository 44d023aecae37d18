/*
 * Reacts to a LightEmitter beam. lightHit lights the sensor, unveils fog at its position, pauses
 * the game and hands the camera a pan list, then sends onSwitchEnter to every linked object left
 * out of that list. The pan list holds this sensor first, then linked objects not tagged DoNotPan.
 * lightOff unlights the sensor and sends onSwitchExit to all linked objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightSensor : InteractableObject {

	public bool _lit = false;
	
	FogOfWarFast _fog;
	ParticleEmitter _glow;
	
	public List<InteractableObject> linkedObjects;

	public override void start()
	{
		_fog = GameObject.Find("LevelLoader").GetComponentInChildren<FogOfWarFast>();
		_glow = GetComponentInChildren<ParticleEmitter>();
		if(_lit == false)
		{
			_glow.emit = false;
		}
	}
	
	public void lightHit()
	{
		_lit = true;
		_glow.emit = true;
		List<InteractableObject> panningList = new List<InteractableObject>();
		panningList.Add(this);
		_fog.unveil(this.transform.position);
		Camera cam = GameObject.FindGameObjectWithTag("MainCamera").camera;
		
		for(int i = 0; i < linkedObjects.Count; i++)
		{
			if(linkedObjects[i].tag != "DoNotPan")
			{
				panningList.Add(linkedObjects[i].GetComponent<InteractableObject>());
				// The count includes this sensor, so at most four linked objects are panned.
				if(panningList.Count >= 5)
				{
					break;
				}
			}
		}
		// panningList always holds this sensor, so the pause and the pan always happen.
		if(panningList.Count > 0)
		{
			GameStateManager.GetInstance().Pause(false);
	   		MazeCameraControl controller = cam.GetComponent<MazeCameraControl>();
			controller.SetPanObjects(panningList);
		}
		if(gameObject.GetComponentInChildren<SoundController>())
		{
			gameObject.GetComponentInChildren<SoundController>().playRandom(false);
		}
		
		for(int i = 0; i < linkedObjects.Count; i++)
		{
		 	if(!panningList.Contains(linkedObjects[i].GetComponent<InteractableObject>()))
			{
			 	((ISwitchListener)(linkedObjects[i].GetComponent(typeof(ISwitchListener)))).onSwitchEnter();
			}
		}
		
	}
	
	public void lightOff()
	{
		_lit = false;
		_glow.emit = false;
		for(int i = 0; i < linkedObjects.Count; i++)
		{
		 	((ISwitchListener)(linkedObjects[i].GetComponent(typeof(ISwitchListener)))).onSwitchExit();
		}
	}
	
	
	public override bool onSwitchToggle()
	{
		GetComponent<SoundController>().playRandom(false);
		return true;
	}
}
