/*
 * Drives a fire trap whose flames alternate on and off, either by themselves every timeDelay
 * seconds or under switch control, and damages characters standing in the flames while they are
 * up. toggleState flips the emitters and the on flag and clears the hit guard, so a character
 * inside the trigger can be hurt once each time the flames come up. Damage is scaled by both fire
 * and general hazard passive abilities, and a hit player raises two listener events.
 */
using UnityEngine;

public class FirePit : InteractableObject {
	public enum fireMode{ TimeDelay, Switch	};
	
	public fireMode mode = fireMode.Switch;	
	
	public float  timeDelay = 1.0f;
	public float  damage = 10.0f;
	
	
	public bool on = false; 	// Are the flames up
	float switchTime;			// Track turning off and on
	bool looping;				// Is the damage on
	
	/// <summary>
	/// Set after one hit and cleared on each toggle or trigger exit, giving one burn per flame
	/// phase per stay.
	/// </summary>
	bool playerHitThisCycle = false;
	
	ParticleEmitter[] emitters;	// prefab particles
	
	public override bool isTappable {
		get { return false; }
	}
	
	public override void start () {
		// TimeDelay cycles from the start, while Switch waits for switch calls.
		if( mode == fireMode.TimeDelay)
			looping = true;
		else
			looping = false;
		
		// Get the particles
		emitters = this.transform.FindChild("Flames").gameObject.GetComponentsInChildren<ParticleEmitter>();
		playerHitThisCycle = false;
	}
	
	public override void update () {
		
		// switchTime starts at zero, so with timeDelay 1 the flames come up just after 1 second
		// and drop again after 2. The cycle only advances while the game state is mazeMode.
		if( GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode && looping && Time.time > switchTime + timeDelay) {
			toggleState();
		}
		
		// For some reason, if the emitters are starting off it it, the emit above fails and the flames are permenantly on
		if (emitters[0].emit && !on) {
			foreach( ParticleEmitter emitter in this.emitters) {
					emitter.emit = false;
			}

		}
			
	}
	
	void OnTriggerStay(Collider collidee) {
		this.hurtColidee(collidee);
	}
	
	void OnTriggerEnter(Collider collidee) {
		this.hurtColidee(collidee);
		
	}
	void OnTriggerExit(Collider collidee) {
		playerHitThisCycle = false;
	}
	
	
	public override bool onSwitchEnter () {
		switch( this.mode) {
			case fireMode.Switch:
				this.toggleState();
				break;
			// In TimeDelay mode a switch press pauses the cycle in whatever state the flames are
			// in, and onSwitchExit resumes it.
			case fireMode.TimeDelay:
				this.looping = false;
				break;
		}
		return false;
	}
	public override bool onSwitchExit () {
		switch( this.mode) {
			case fireMode.Switch:
				this.toggleState();
				break;
			case fireMode.TimeDelay:
				this.looping = true;
				break;
		}
		return false;
	}	
	public override bool onSwitchToggle () {
		this.flash(new Vector3(transform.position.x, 1f, transform.position.z));
		switch( this.mode) {
			case fireMode.Switch:
				this.toggleState();
				break;
			case fireMode.TimeDelay:
				// Each toggle flips whether the timed cycle runs, again leaving the flames as they
				// are.
				this.looping = !this.looping;
				break;
		}
		
		return false;
	}	
	
	/// <summary>
	/// Toggles the state of  the object to/from on/off
	/// </summary>
	private void toggleState () {
		if( on) {
			foreach( ParticleEmitter emitter in this.emitters) {
					emitter.emit = false;
			}
		} else {
			foreach( ParticleEmitter emitter in this.emitters) {
				emitter.emit = true;
			}
		}
		
		// Toggle the status
		on = !on;
		switchTime = Time.time;
		playerHitThisCycle = false;
	}
	
	private void hurtColidee(Collider collidee) {
		// Nothing happens while the flames are down or once this phase has already hurt someone.
		if( playerHitThisCycle ||!on)	return;
		if(collidee.tag != "Player" && collidee.gameObject.layer != 17)		return;	
		Animation animation = collidee.transform.FindChild("model").GetComponent<Animation>();
		if( animation ) {
			// Play the hurt animation on the character
			animation.Play("hurt");
			playerHitThisCycle = true;
			
			float health = 0;
			CharacterData cData = collidee.gameObject.GetComponent<CharacterData>();
			if( cData != null) {
				float damageIncrease = 0f;
				float newDmg = damage;
				// calc damage from fire perc change
				if( cData.HasAbilityOfType(PassiveAbilityType.DamageFromFirePercChange) ) {
					foreach( PassiveAbility ability in 
                            cData.GetPassiveAbilitiesOfType(PassiveAbilityType.DamageFromFirePercChange )) 
					{
						damageIncrease += newDmg * ability._value;
					}
				}
				// calc damage perc change
				if( cData.HasAbilityOfType(PassiveAbilityType.DamageFromHazardsPercChange) ) {
					foreach( PassiveAbility ability in 
                            cData.GetPassiveAbilitiesOfType(PassiveAbilityType.DamageFromHazardsPercChange )) 
					{
						// Fire and hazard shares are both taken from the base damage and summed.
						// Damage 10 with fire -0.2 and hazard 0.5 gives 10 - 2 + 5 = 13.
						damageIncrease += newDmg * ability._value;
					}
				}
				
				newDmg += damageIncrease;
				if( newDmg < 0 )	newDmg = 0;
				cData.RemoveHealth(newDmg);
				
				health = cData._health;
				
				if(collidee.tag.Equals("Player")) {
					MazeEvent hurt = ScriptableObject.CreateInstance<MazeEvent>();
            		hurt.Init(MazeEventType.HitByHazard);
           	 		hurt.SetSource(this);
            		NotifyListeners(hurt, true);
					
					// We also want to notify the FireHazard event listeners
					MazeEvent hurtFire = ScriptableObject.CreateInstance<MazeEvent>();
            		hurtFire.Init(MazeEventType.HitByFireHazard);
           	 		hurtFire.SetSource(this);
            		NotifyListeners(hurtFire, true);
				}
			}
			
			CharacterSounds sounds = collidee.gameObject.GetComponent<CharacterSounds>();
			
			// Play character sounds
			if( sounds )
			{
				if(health > 0) {
					sounds.PlayRandomDamageSound();				
				}
				else {
					sounds.PlayRandomDieSound();
					animation.CrossFade("die");
					EngageEnemy enemy = collidee.GetComponent<EngageEnemy>();
			           	if( enemy != null) {
					enemy.killEnemy();
				}
				}
			}
		}
	}
	
}
