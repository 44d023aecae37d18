/*
 * Hurts a character that enters this trigger, once per entry. It plays the hurt animation, spawns
 * blood, subtracts hazard damage scaled by the target's passive abilities, notifies listeners when
 * the player is hit, and plays damage or death sounds. Colliders on the parent transform are
 * ignored on both enter and exit.
 */
using UnityEngine;

/// <summary>
/// This script deals damage to the characters contained by the
/// trigger (IE the player).
/// </summary>
public class DealDamage : InteractableObject {
	
	public float damage = 10.0f;
	
	/// <summary>
	/// Blocks repeat hits until the victim leaves the trigger. It is set only after the hurt
	/// animation has been found.
	/// </summary>
	bool playerHitThisCycle = false;
	
	public override void start () {
		this.gameObject.GetComponent<SoundController>().loopSound();
	}
	
	void OnTriggerEnter(Collider collidee) {
		// Skip the spawner this object is attached to
		if (collidee.transform != transform.parent)
			hurtColidee(collidee);
	}
	void OnTriggerExit(Collider collidee) {
		// Skip the spawner this object is attached to
		if (collidee.transform != transform.parent)
			playerHitThisCycle = false;
	}	
	
	void hurtColidee(Collider collidee) {
		if( playerHitThisCycle )	return;
		// Only colliders tagged Player or on layer 17 get past this check.
		if(collidee.tag != "Player" && collidee.gameObject.layer != 17)		return;	
		Animation animation = collidee.transform.FindChild("model").GetComponent<Animation>();
		if( animation ) {
			// Play the hurt animation on the character
			animation.Play("hurt");
			playerHitThisCycle = true;
			// Create blood
			GameObject blood = (GameObject)Instantiate(AssetLoader.Load("Effects/blood", typeof(GameObject)), 
                new Vector3(this.transform.position.x, this.transform.position.y + 1.0f, this.transform.position.z), Quaternion.identity);
			blood.transform.parent = collidee.transform;
			
			
			// Stays 0 when the target has no CharacterData, which sends it down the die-sound
			// branch below.
			float health = 0;
			CharacterData cData = collidee.gameObject.GetComponent<CharacterData>();
			if( cData != null) {
				float damageIncrease = 0f;
				float newDmg = damage;
				// calc damage perc change
				if( cData.HasAbilityOfType(PassiveAbilityType.DamageFromHazardsPercChange) ) {
					foreach( PassiveAbility ability in 
                            cData.GetPassiveAbilitiesOfType(PassiveAbilityType.DamageFromHazardsPercChange )) 
					{
						// Each ability adds a share of the base damage, not of the running total.
						// Damage 10 with abilities 0.5 and -0.2 gives 10 + 5 - 2 = 13. Shares that
						// sum below -1 would make the result negative, hence the clamp at zero.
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
