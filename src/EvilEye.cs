using UnityEngine;

/// <summary>
/// Evil eye is able to rotate towards a player and then
/// shoot a laser (IE sweeping damage). This is accomplished
/// with a seqeunce line renderer. 
/// </summary>
public class EvilEye : MazeEventSubject {
	/// <summary>
	/// Rotate sweeps continuously at full radius; Chase stays dark until a player is within
	/// _maxRadius.
	/// </summary>
	public enum EyeMode{ Rotate, Chase};
	
	// Public
	public int						_maxRadius;
	public int						_speed;
	public int						_damage;
	
	public EyeMode					_eyeMode;
	public LayerMask				_playerLayer;
	
	
	// Private
	private Transform                   _eyePivot;
	private Transform					_hitParticle;
	private ParticleEmitter				_eye1;
	private ParticleEmitter				_eye2;
	private SequentialLineRenderer		_laserRender;
	
	private float						_radius;
	private Vector3						_targetRotation;
	private float						_targetRadius;
	private Transform					_target;
	private bool						_chasing;
	private float						_turnOnTime;
	
	private bool						_playerHit;
	

	/// <summary>
///  Start evil eye, set emitters and particle properties
///  Finds the rotation to rotate the eye
/// </summary>
	void Start () {
		// Requires the seeing_eye/eye_rotate hierarchy and children "HitParticle", "ray 1" and
		// "ray 2"; a missing child throws here.
		this._eyePivot = transform.FindChild("seeing_eye").FindChild("eye_rotate");
		this._laserRender = this.GetComponentInChildren<SequentialLineRenderer>();
		this._hitParticle = this.transform.FindChild("HitParticle");
		this._eye1 = this.transform.FindChild("seeing_eye").FindChild("eye_rotate").FindChild("ray 1").GetComponent<ParticleEmitter>();
		this._eye2 = this.transform.FindChild("seeing_eye").FindChild("eye_rotate")
									.FindChild("ray 2").GetComponent<ParticleEmitter>();
		
		// Set emitters to off
		if( this._eyeMode == EyeMode.Chase) {
			this._eye1.emit = false;
			this._eye2.emit = false;
		}
		else {
			// Set the radius to the max radius
			this._radius = this._maxRadius;
		}
	}
	
	/// <summary>
	/// Rotates evil eye If ray mode
	/// Chases evil eye if chase mode.
	/// </summary>
	void Update () {
		// Don't update if the game is paused
		if( GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.paused){
			return;	
		}
		
		if(this._eyeMode == EyeMode.Rotate) {
			// _speed is degrees per second around the vertical axis.
			this._eyePivot.Rotate(new Vector3(0,1,0) * this._speed * Time.deltaTime);

			this.shootRay();
		} else if( this._eyeMode == EyeMode.Chase) {
			if(this._chasing) {
				// Get the target radius
				this._targetRadius = (this._target.position - this.transform.position).magnitude;
				// Get the target rotation
				this._targetRotation = (this.transform.position - this._target.position).normalized;
				// Create a rotation on the XZ plane
				this._targetRotation = new Vector3(this._targetRotation.x, 0, this._targetRotation.z);
				this._targetRotation = Vector3.Cross(this._targetRotation, Vector3.up);
				
				// Rotate towards target
				this.rotateTowardsTarget();
				
				// Send ray to check for any collisions
				this.shootRay();
				
				// Check to see if the target is still in range
				if( this._targetRadius > this._maxRadius) {
					this.turnOffEye();
				}
				
			}
			else {
				if(this.checkForTarget()) {
					this.turnOnEye();
				}
			}
		}
	}
	/// <summary>
	///  Rotates towards the target
	/// Sets the radius to the target radius
	/// </summary>
	private void rotateTowardsTarget() {
		// Set the rotation towards the target
		this._eyePivot.forward = Vector3.Lerp(this._eyePivot.forward, this._targetRotation, Time.deltaTime*this._speed);
		// Lerp the radius to the target radius
		this._radius = Mathf.Lerp(this._radius, this._targetRadius, Time.deltaTime*this._speed);
	}
	
	/// <summary>
	///  Turns off the the evil eye and resets data.
	/// </summary>
	private void turnOffEye() {
		this._chasing = false;
		this._eye1.emit=false;
		this._eye2.emit=false;
		// Resets the laser
		this._laserRender.setPoints(new Vector3[]{Vector3.zero});
		this._target = null;
		this._hitParticle.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Turns on the evil eye
	/// </summary>
	private void turnOnEye() {
		this._chasing = true;
		this._eye1.emit = true;
		this._eye2.emit = true;
		// Starts the one second warm-up that shootRay waits on before firing.
		this._turnOnTime = Time.time;
	}
	
	/// <summary>
	/// Checks for target within sphere overlap
	/// </summary>
	private bool checkForTarget() {
		Collider[] collidersInRange = Physics.OverlapSphere(this.transform.position, this._maxRadius, this._playerLayer);
		foreach( Collider c in collidersInRange) {
			// Takes the first Player-tagged collider on the layer mask; other colliders are
			// skipped.
			if(c.tag == "Player") {
				this._target = c.transform;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Shoots lasers to check for collisions to damage
	/// </summary>
	private void shootRay() {
		// We want to wait for a certain amout of time before the laser is here
		if( Time.time > this._turnOnTime + 1.0f) {
			// Get the targetdirection
			Vector3 targetDir = (this.transform.position - (this._eyePivot.right*this._radius) - (this.transform.position + Vector3.up*2.5f)).normalized;
			
			Ray ray = new Ray(this.transform.position  + Vector3.up*2.5f,targetDir);
			RaycastHit hit;
			// The ray has no length or layer limit, so any collider blocks it, and the return
			// value is not used; hit.collider null means nothing was hit.
			Physics.Raycast(ray, out hit);
			
			if(hit.collider != null) {
				// Set the positions of the laser based on a hit
				this._laserRender.setPoints(new Vector3[] {this.transform.position + Vector3.up*2.5f, hit.point});
				// Also set the particles to that position (it looks cooler then having it on the eye forever)
				this._hitParticle.position = hit.point;
				
				this.hurtColidee(hit.collider);
			}
		}
	}
	void hurtColidee(Collider collidee) {
		// Hitting anything that is not a target clears _playerHit, so the player is hurt again
		// each time the beam leaves and returns.
		if(collidee.tag != "Player" && collidee.gameObject.layer != 17)	{
			this._playerHit = false;
			return;
		}	
		// While the beam stays on the player, damage is applied only once.
		if( this._playerHit)		return;
		
		Animation animation = collidee.transform.FindChild("model").GetComponent<Animation>();
		if( animation ) {
			// Play the hurt animation on the character
			animation.Play("hurt");
			this._playerHit = true;
			
			// Create blood
			GameObject blood = (GameObject)Instantiate(AssetLoader.Load("Effects/blood", typeof(GameObject)), 
                new Vector3(collidee.transform.position.x, collidee.transform.position.y + 1.5f, collidee.transform.position.z - 0.5f),
                Quaternion.identity);
			blood.transform.parent = collidee.transform;
			
			float health = 0;
			CharacterData cData = collidee.gameObject.GetComponent<CharacterData>();
			if( cData != null) {
				float damageIncrease = 0f;
				float newDmg = this._damage;
				// calc damage perc change
				if( cData.HasAbilityOfType(PassiveAbilityType.DamageFromHazardsPercChange) ) {
					foreach( PassiveAbility ability in 
                           cData.GetPassiveAbilitiesOfType(PassiveAbilityType.DamageFromHazardsPercChange )) 
					{
						// Percent modifiers stack additively on the base damage, as in DealDamage.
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
