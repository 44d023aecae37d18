/*
 * Fires dart prefabs from this object's position along its forward axis, either on a repeating
 * timer or whenever a linked switch calls in. Each shot also turns the child particle emitters on
 * as a muzzle effect.
 */
using UnityEngine;

public class DartSpawner : InteractableObject {
	public enum DartMode{shootOnSwitch, shootOnTime};
	
	// Public properties
	public DartMode					_dartMode;
	public GameObject				_dartPrefab;

	public int						_dartSpeed;
	public int						_dartDamage;
	
	public float					_timeDelay;
	
	// Private properties
	private float					_shootTime;
	private ParticleEmitter[]		_emitters;
	private bool					_emitting;
	
	private void Start () {
		this._emitters = this.GetComponentsInChildren<ParticleEmitter>();
		foreach( ParticleEmitter emitter in this._emitters) {
			emitter.emit = false;
		}
	}
	
	private void Update () {
		// Emitters switched on by spawnDart are turned back off on the next Update, so the burst
		// lasts about one frame.
		if(this._emitting) {
			foreach( ParticleEmitter emitter in this._emitters) {
				emitter.emit = false;
			}
			this._emitting = false;
		}
		
		// _shootTime starts at zero, so with _timeDelay 2 the first dart comes just after 2
		// seconds and then again about every 2 seconds.
		if(this._dartMode == DartMode.shootOnTime &&
			Time.time > this._shootTime + this._timeDelay) 
		{
			this.spawnDart();
			this._shootTime = Time.time;
		}
	
	}
	
	public override bool onSwitchEnter () {
		this.spawnDart();
		return true;
	}
	public override bool onSwitchToggle () {
		this.spawnDart();
		return true;
	}
	
	private void spawnDart() {
		foreach( ParticleEmitter emitter in this._emitters) {
			emitter.emit = true;
		}
		
		this._emitting = true;
		
		// The prefab must carry a WallDarts component. The dart's velocity is the spawner's
		// forward axis times _dartSpeed, and the spawner becomes its parent.
		WallDarts dart =  ((GameObject)Instantiate(this._dartPrefab,this.transform.position,this.transform.rotation)).GetComponent<WallDarts>();
		dart._velocity = this.transform.forward * this._dartSpeed;
		dart._damage = this._dartDamage;
		dart.transform.parent = this.transform;
	}
	
}
