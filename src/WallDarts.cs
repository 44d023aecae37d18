/*
 * A dart that moves by its velocity each frame and keeps trying to play a sound until one
 * succeeds. It removes itself after five seconds or on any trigger contact. Only the player or
 * layer-17 objects are hurt, with damage scaled by hazard passive abilities; player hits send
 * HitByHazard to listeners, including the boasting manager added at start.
 */
using UnityEngine;

public class WallDarts : MazeEventSubject {
    public Vector3 _velocity = Vector3.zero;
    public float _damage;

    bool playedSound = false;
    float spawnTime = 0;
    
    // Use this for initialization
    void Start () {
        InitializeSubject();
        AddListener(BoastingManager.GetInstance());

        spawnTime = 0;
    }
	
	// Update is called once per frame
	void Update () {
        spawnTime += Time.deltaTime;

        transform.position += _velocity * Time.deltaTime;

        // Stays false while playRandom reports failure, so the sound is retried every frame.
        if (!playedSound) {
            if (GetComponent<SoundController>().playRandom(false))
	            playedSound = true;
        }

        // spawnTime counts seconds since Start, so a dart that never hits anything is removed
        // after 5 seconds.
        if (spawnTime >= 5f) {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider collidee) {
        hurtColidee(collidee);

        Destroy(gameObject);
    }

    private void hurtColidee(Collider collidee) {

        // we want to hit only players and enemies
		if (collidee.tag != "Player" && collidee.gameObject.layer != 17)
			return;

        // get the model's animations
        Animation anims = collidee.transform.FindChild("model").GetComponent<Animation>();
        if (anims) { 
            // Blood appears 1.5 above and 0.5 back along z from the dart, parented to the target
            // so it follows.
            GameObject bloodRef = (GameObject)Instantiate(AssetLoader.Load("Effects/blood", typeof(GameObject)), new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z - 0.5f), Quaternion.identity);
            bloodRef.transform.parent = collidee.transform;

            // add damage to character
            float health = 0f;
            bool died = false;
            CharacterData data = collidee.gameObject.GetComponent<CharacterData>();
            if (data != null) { 
                anims.Play("hurt");

                // Calculate percent reduction from passive abilities
                float percentReductionPassiveAbility = 0f;
                float effectiveDamage = _damage;
                //Heavy Armor
                if (data.HasAbilityOfType(PassiveAbilityType.DamageFromHazardsPercChange))
                {
                    foreach (PassiveAbility pa in data.GetPassiveAbilitiesOfType(PassiveAbilityType.DamageFromHazardsPercChange))
                    {
                        // Each ability adds its _value times the base damage. For example, _damage
                        // 10 with one ability of -0.25 gives 10 - 2.5 = 7.5; totals below zero are
                        // clamped to 0.
                        percentReductionPassiveAbility += (effectiveDamage * pa._value);
                    }
                }
                effectiveDamage += percentReductionPassiveAbility;
                if (effectiveDamage < 0f)
                    effectiveDamage = 0;


                health = data._health;
                // A target already at zero health takes no damage and is marked died, which skips
                // killEnemy below.
                if (health > 0)
                {
                    data.RemoveHealth(effectiveDamage);
                    health = data._health;
                }
                else died = true;

                if (collidee.tag.Equals("Player"))
                {
                    MazeEvent _event = ScriptableObject.CreateInstance<MazeEvent>();
                    _event.Init(MazeEventType.HitByHazard);
                    _event.SetSource(this);
                    NotifyListeners(_event, true);
                }
            }

            CharacterSounds sound = collidee.gameObject.GetComponent<CharacterSounds>();
            if (sound)
            {
                // Without CharacterData, health stays 0, so such targets get the die sound and
                // animation.
                if (health > 0f)
                {
                    sound.PlayRandomDamageSound();
                }
                else
                {
                    sound.PlayRandomDieSound();
                    anims.CrossFade("die");
                    EngageEnemy enemy = collidee.GetComponent<EngageEnemy>();
                    if (enemy != null && !died)
                    {
                        enemy.killEnemy();
                    }
                }
            }
        }
    }
}
