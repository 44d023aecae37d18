using UnityEngine;

/// <summary>
/// Spikes toggle up and down, either on a timer (TimeDelay) or on each switch event (Switch). Only
/// extended spikes hurt. playerHitThisFrame limits them to one hit per extension.
/// </summary>
public class SpikeTrap : InteractableObject {

	public enum SpikeMode{TimeDelay, Switch};
	public SpikeMode spikeMode;
	public float timeDelay = 1;
	public float damage = 10;
	/// <summary>
	/// true means the spikes are down. They start down.
	/// </summary>
	private bool retracting = true;
	private bool looping = false;
	private float retractTime;
	
	private AnimationState anim;

	private bool playerHitThisFrame = false;

	private SoundController soundController;

	public override bool isTappable { get { return false; } }

	public override void start() {

		setDefaultOutline();
		soundController = GetComponent<SoundController>();
		if (spikeMode == SpikeMode.TimeDelay) {
			looping = true;
			// The timer counts from start, so the first rise comes timeDelay seconds later.
			retractTime = Time.time;
		} else {
			looping = false;
		}
		
	}

	public override void update() {

		// Time outside maze mode still counts toward the timer. If timeDelay has already passed on
		// return, the spikes toggle on the first update.
		if (GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode) {
			if (looping && Time.time > retractTime + timeDelay) {
				toggleState();
			}
		}


	}

	private void toggleState() {
		
		// Each toggle re-arms the one-hit guard.
		playerHitThisFrame = false;
		
		if (retracting) {
			animation.Play("up");
			if (soundController) { soundController.playRandom(false); }
		} else {
			animation.Play("down");
		}
		
		retracting = !retracting;
		
		// Resetting the timer makes each phase last timeDelay: with timeDelay 1, up for 1 s, then
		// down for 1 s.
		if (looping) {
			retractTime = Time.time;
		}
	}

	/// <summary>
	/// Catches characters already standing in the trigger when the spikes rise.
	/// </summary>
	void OnTriggerStay(Collider collidee) {

		//If there is the possibility that we defy the first if statement
		//check each of the animations individually
		bool isUp = animation.IsPlaying("up");
		bool isDown= animation.IsPlaying("down");

		// if we aren't moving and the spike is retracting
		// if we've already hit the player this set of movements

		if ((!isUp && !isDown && retracting) || playerHitThisFrame)
			return;

		// if the spike is in the retracted state, we can't hit the player
		if (retracting)
			return;

		// we want to hit players and enemies only
		if (collidee.tag != "Player" && collidee.gameObject.layer != 17)
			return;

		// get the model's animations
		Animation anims = collidee.transform.FindChild("model").GetComponent<Animation>();

		// A character already playing "hurt" is skipped.
		if (anims != null && ! anims.IsPlaying("hurt")) {

			//playerHitThisFrame = true to ensure only one hit per spike-extension
			anims.Play("hurt");
			playerHitThisFrame = true;
			// Blood appears 1.5 above and 0.5 behind the trap and is parented to the character so
			// it follows.
			GameObject bloodRef = (GameObject)Instantiate(AssetLoader.Load("Effects/blood", typeof(GameObject)), new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z - 0.5f), Quaternion.identity);
			bloodRef.transform.parent = collidee.transform;
			
			// add damage to character
			float health = 0f;
			CharacterData data = collidee.gameObject.GetComponent<CharacterData>();
			if (data != null) {
				// The hazard-damage passive abilities reduce the damage as in OnTriggerEnter.
				data.RemoveHealth(HazardDamageFor(data));
				health = data._health;

				if (collidee.tag.Equals("Player")) {
					MazeEvent _event = ScriptableObject.CreateInstance<MazeEvent>();
					_event.Init(MazeEventType.HitByHazard);
					_event.SetSource(this);
					NotifyListeners(_event, true);
				}
			}
			
			// play the player's hurt sounds
			CharacterSounds sound = collidee.gameObject.GetComponent<CharacterSounds>();
			if (sound) {
				if (health > 0f) {
					sound.PlayRandomDamageSound();
				}
				else {
					sound.PlayRandomDieSound();
					anims.CrossFade("die");
					EngageEnemy enemy = collidee.GetComponent<EngageEnemy>();
					if (enemy != null) {
						enemy.killEnemy();
					}
				}
			}
		}
	}

    //Trigger detection

	/// <summary>
	/// The trap's damage after the character's hazard-damage passive abilities.
	/// </summary>
	private float HazardDamageFor(CharacterData data)
	{
		float percentReductionPassiveAbility = 0f;
		float effectiveDamage = damage;

		//Heavy Armor
		if (data.HasAbilityOfType(PassiveAbilityType.DamageFromHazardsPercChange))
		{
			foreach (PassiveAbility pa in data.GetPassiveAbilitiesOfType(PassiveAbilityType.DamageFromHazardsPercChange))
			{
				// Each ability adds damage * _value, always measured from the base damage.
				// With damage 10 and two abilities at -0.25, the result is 10 - 2.5 - 2.5
				// = 5. Totals below zero are clamped to 0.
				percentReductionPassiveAbility += (effectiveDamage * pa._value);
			}
		}

		effectiveDamage += percentReductionPassiveAbility;
		if (effectiveDamage < 0f)
			effectiveDamage = 0;
		return effectiveDamage;
	}

    void OnTriggerEnter(Collider collidee) { 
		// if the spike is in the retracted state, we can't hit the player
		if (retracting)
			return;

		// we want to hit only players and enemies
		if (collidee.tag != "Player" && collidee.gameObject.layer != 17)
			return;

		// get the model's animations
		Animation anims = collidee.transform.FindChild("model").GetComponent<Animation>();

        if (anims != null && !anims.IsPlaying("hurt"))
        {

			//playerHitThisFrame = true to ensure only one hit per spike-extension
			playerHitThisFrame = true;
			GameObject bloodRef = (GameObject)Instantiate(AssetLoader.Load("Effects/blood", typeof(GameObject)), new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z - 0.5f), Quaternion.identity);
            bloodRef.transform.parent = collidee.transform;

            // add damage to character
            float health = 0f;
            CharacterData data = collidee.gameObject.GetComponent<CharacterData>();

			if (data != null) {
				data.RemoveHealth(HazardDamageFor(data));
				health = data._health;

				if (collidee.tag.Equals("Player")) {
					MazeEvent _event = ScriptableObject.CreateInstance<MazeEvent>();
					_event.Init(MazeEventType.HitByHazard);
					_event.SetSource(this);
					NotifyListeners(_event, true);
				}
			}

            // play the player's hurt sounds
            CharacterSounds sound = collidee.gameObject.GetComponent<CharacterSounds>();
            if (sound)
            {
                if (health > 0f)
                {
                    sound.PlayRandomDamageSound();
                }
                else
                {
                    sound.PlayRandomDieSound();
                    EngageEnemy enemy = collidee.GetComponent<EngageEnemy>();
                    if (enemy != null)
                    {
                        enemy.killEnemy();
                    }
                }
            }
        }
    }

    public override bool onTouch(GameObject player)
    {
		highlight(Color.red);
		
        return false;
    }

    public override bool onRelease(GameObject player)
    {
        return false;
    }

    void OnTriggerExit(Collider collidee)
    {
        // Leaving re-arms the guard, so re-entering during the same extension can be hit again.
        playerHitThisFrame = false;
    }

    /// <summary>
    /// In TimeDelay mode, enter starts the timer loop and exit stops it, leaving the spikes as they
    /// are. In Switch mode each event flips the spikes.
    /// </summary>
    public override bool onSwitchEnter()
    {
        if (spikeMode == SpikeMode.TimeDelay)
        {
            looping = true;
        }
        else
        {
            toggleState();
        }
        return false;
    }

    public override bool onSwitchExit()
    {
        if (spikeMode == SpikeMode.TimeDelay)
        {
            looping = false;
        }
        else
        {
            toggleState();
        }
       return false;
    }

    public override bool onSwitchToggle()
    {
        flash(new Vector3(transform.position.x, 1f, transform.position.z));

        if (spikeMode == SpikeMode.TimeDelay)
        {
            if (looping)
            {
                onSwitchExit();
            }
            else
            {
                onSwitchEnter();
            }
        }
        else
        {
            toggleState();
        }
        
        // Only a toggle reports true. Touch, release, enter and exit return false.
        return true;
    }
}
