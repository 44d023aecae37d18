/*
 * A timed explosive block. spawnBlock sets the target point, the fuse, the event listener and the
 * tick sounds, so it must run before the first Update. Each frame, Update then eases the block
 * toward its target, advances the ticker and counts the fuse. When the fuse runs out, explode
 * damages everything in range, hides the block and flags it as destroyed. Update then removes the
 * GameObject 1.5 seconds later.
 */
using UnityEngine;

public class BoxOfFireworks : MazeEventSubject
{
	public int _damage;
	public int _time;
	public int _radius;
	public LayerMask _hitLayers;

	public GameObject _explosionPrefab;

	/// <summary>
	/// Seconds counted since the block started updating. It is compared against _time to trigger
	/// the explosion.
	/// </summary>
	private float _timeGone = 0.0f;

	private Vector3 _spawnShot;
	/// <summary>
	/// Stays true until the block comes within 0.1 units of _spawnShot. After that the block stops
	/// being moved.
	/// </summary>
	private bool _spawning = true;
	private bool _destroyed = false;
	private float _explodeTime = 0.0f;

	private PlaySoundsOverTime _ticker;

	void Update ()
	{
		if( _destroyed == false )
		{
			// _ticker is assigned only in spawnBlock. Update therefore depends on spawnBlock
			// having been called first.
			_ticker.DoUpdate( Time.deltaTime );

			_timeGone += Time.deltaTime;
			
			// The check is strictly greater. For example, with _time 5 the block explodes on the
			// first frame after 5 seconds have passed. explode sets _destroyed, so later frames
			// take the else branch instead.
			if(_timeGone > _time)
			{
				explode();
			}
			
			if(_spawning)
			{
				// A fraction of the remaining distance is covered each frame, so the block slows
				// as it nears the target. At 60 fps that fraction is about 0.05.
				transform.position = Vector3.Slerp(transform.position, _spawnShot, Time.deltaTime * 3.0f);

				if((transform.position - _spawnShot).magnitude < 0.1f )
				{
					_spawning = false;
					
				}
			}
		}
		else
		{
			// Leaving the object alive for 1.5 seconds lets explosion sounds and effects finish
			// before it is removed.
			if( Time.time > ( _explodeTime + 1.5f ) )
			{
				Destroy( gameObject );
			}
		}
	}
	
	/* Explodes the firework, destroying nearby objects
	 */
	public void explode()
	{
		GetComponent<SoundController>().playSound( 0, false );

		var cols = Physics.OverlapSphere(transform.position, _radius, _hitLayers.value);
		
		foreach(var col in cols) {
			// Colliders tagged ExplodingWall are destroyed and play sound 1. Every other collider
			// goes to hurtPlayer, which ignores anything without a "model" child.
			if(col.tag == "ExplodingWall")
			{
				Destroy(col.gameObject);
				GetComponent<SoundController>().playSound( 1, false );
			}
			else
			{
				hurtPlayer(col);
			}
		}

		if (_explosionPrefab)
		{
			GameObject.Instantiate(_explosionPrefab, transform.position + Vector3.up, Quaternion.identity);
			GameObject.Instantiate( AssetLoader.Load("Effects/ExplosionSmoke", typeof(GameObject)), transform.position + Vector3.up * 0.5f, Quaternion.identity);
		}


		MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();

		foreach( MeshRenderer rend in rends)
		{
			rend.enabled = false;
		}

		ParticleEmitter[] emits = GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emit in emits)
		{
			emit.emit = false;
		}

		// Removing the SlidingBlock and the collider leaves the hidden remains inert until Update
		// destroys them.
		Destroy( GetComponent<SlidingBlock>() );
		collider.enabled = false;

		// This timestamp is the start of the 1.5-second delay before Update destroys the object.
		_explodeTime = Time.time;
		_destroyed = true;
	}

	private void hurtPlayer(Collider collidee) {
		if (collidee.transform.FindChild("model") == null)
			return;
		Animation anim = collidee.transform.FindChild ("model").GetComponent<Animation> ();
		if (anim) {
			anim.Play ("hurt");
			// health stays 0 when there is no CharacterData, so such characters take the die
			// branch below.
			float health = 0;
			CharacterData cd = collidee.gameObject.GetComponent<CharacterData> ();
			if (cd != null) {
				cd.RemoveHealth (_damage);
				health = cd._health;
				// A hit on the Player sends two events, HitByHazard and TookDamageByFireworks, to
				// the listeners added in spawnBlock.
				if( collidee.tag.Equals("Player") )
				{
					MazeEvent mazeEvent = ScriptableObject.CreateInstance<MazeEvent>();
					mazeEvent.Init( MazeEventType.HitByHazard );
					mazeEvent.SetSource( this );

					NotifyListeners( mazeEvent, true );

					MazeEvent anotherMazeEvent = ScriptableObject.CreateInstance<MazeEvent>();
					anotherMazeEvent.Init( MazeEventType.TookDamageByFireworks);
					anotherMazeEvent.SetSource( this );
					NotifyListeners( anotherMazeEvent, true );
				}
			}
			CharacterSounds cs = collidee.gameObject.GetComponent<CharacterSounds> ();
			if (cs) {
				if (health > 0.0f) {
					cs.PlayRandomDamageSound ();
				} else {
					cs.PlayRandomDieSound ();
					anim.CrossFade ("die");
					EngageEnemy enemy = collidee.GetComponent<EngageEnemy>();
					if( enemy != null )
					{
						enemy.killEnemy();
					}
				}
			}
		}
	}

	public void spawnBlock(Vector3 direction, float timeToExplode)
	{
		// The target is two units from the current position along direction.
		_spawnShot = transform.position + direction * 2.0f;
		
		// The fractional part is truncated, so 4.7 seconds becomes a 4-second fuse.
		_time = (int)timeToExplode;

		InitializeSubject();
		AddListener( BoastingManager.GetInstance() );

		_ticker = gameObject.AddComponent<PlaySoundsOverTime>();
		float remainingTime = _time;
		
		// Example: a 5-second fuse gives a 3-second switch at 0.25 and then a 2-second switch at
		// 1.0. A 2-second fuse gives only the 1.0 switch. A 0 fuse gives none.
		if( remainingTime >= 3.0f )
		{
			_ticker.AddTimeSwitch(0.25f, 3.0f, (AudioClip)AssetLoader.Load("Sounds/Interactables/Tick_1", typeof(AudioClip) ));
			remainingTime -= 3.0f;
		}
		if( remainingTime > 0.0f )
		{
			_ticker.AddTimeSwitch(1.0f, remainingTime, (AudioClip)AssetLoader.Load("Sounds/Interactables/Tick_1", typeof(AudioClip) ));
		}
		_ticker.Reset();
	}
}
