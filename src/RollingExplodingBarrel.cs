using UnityEngine;

/// <summary>
/// Rolls in the direction given to Spawn and explodes on its first trigger contact, hurting
/// everything within _radius.
/// </summary>
public class RollingExplodingBarrel : MazeEventSubject {
    //The velocity of the barrel
    public float _rollSpeed;

    //The explosion dealing damage
    public GameObject _explosionPrefab;

    //The mover on the barrel
    private CharacterController _mover;

    // The Animator on the barrel
    private Animation _animator;
    
    //The direction the barrel is rolling in
    private Vector3 _direction = Vector3.zero;
    //The damage dealt by the explosion
    private int _damage;
    //The radius of the explosion
    private float _radius;

    // Use this for initialization
    void Start () {
        // Until Spawn is called, _direction is zero, so the barrel stays in place, and _damage and
        // _radius are zero.
        _mover = GetComponent<CharacterController>();
        _animator = GetComponentInChildren<Animation>();

        InitializeSubject();
        AddListener(BoastingManager.GetInstance());

        GetComponent<SoundController>().loopSound();
    }
	
	// Update is called once per frame
	void Update () {
        
        //Travels straight in one direction
        _mover.Move(_direction * _rollSpeed * Time.deltaTime);

        if (!_animator.isPlaying) {
            _animator.Play("walk");
        }
    }
    /// <summary>
    /// Spawn the specified direction, damage, and explodeRadius.
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="damage">Damage.</param>
    /// <param name="explodeRadius">Explode radius.</param>
    public void Spawn(Vector3 direction, int damage, float explodeRadius) {
        _direction = direction;
        _damage = damage;
        _radius = explodeRadius;
    }

    //Make the colliding object take damage and destroy itself.
    public void OnTriggerEnter(Collider colidee) {
        Collider[] colliders = Physics.OverlapSphere(transform.position, _radius);
        foreach (Collider c in colliders) {
            if (c != null && !c.Equals(null)) {
                hurtPlayer(c);
            }
        }

        //Instantiate an explosion
        if (GetComponentInChildren<MeshRenderer>().isVisible) {
            Instantiate(_explosionPrefab, transform.position, Quaternion.identity);
        }

        //Destroy self
        Destroy(gameObject);
    }

    private void hurtPlayer(Collider collidee) {

        // Pots in range are set off through onRelease and take no damage.
        ExplodingPot pot = collidee.GetComponent<ExplodingPot>();
        if (pot) {
            pot.onRelease(collidee.gameObject);
            return;
        }
       
        // Objects without a "model" child are skipped entirely.
        if (collidee.transform.FindChild("model") == null) { return; }
        Animation anim = collidee.transform.FindChild("model").GetComponent<Animation>();

        if (anim)
        {
            float health = 0f;
            bool died = false;
            CharacterData data = collidee.gameObject.GetComponent<CharacterData>();
            if (data != null)
            {
                anim.Play("hurt");
                health = data._health;
                // A character already at 0 health takes no damage. It is marked died so killEnemy
                // is not called again.
                if (health > 0f)
                {
                    data.RemoveHealth(_damage);
                    health = data._health;
                }
                else
                {
                    died = true;
                }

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
                // health stays 0 without CharacterData, so a character with sounds takes the die
                // branch.
                if (health > 0f)
                {
                    sound.PlayRandomDamageSound();
                }
                else
                {
                    sound.PlayRandomDieSound();
                    anim.CrossFade("die");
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
