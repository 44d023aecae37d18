using UnityEngine;

/// <summary>
/// A one-shot pot that, when broken, damages characters in _radius after a short delay and chains
/// into nearby pots.
/// </summary>
public class ExplodingPot : InteractableObject {

	// Animations
	public AnimationClip intactAnimation;
	public AnimationClip brokenAnimation;

	// Used for damaging anything in range
	public int			_damage;
	public float		_radius;
	
	// Particles
	public GameObject	_explosionPrefab;
	
	
	public bool isBroken;
	
	Collider [] collisions;
	float collideTime;
	
	public override bool isTappable{
		get { return !this.isBroken; }
	}
	
	public override void start () {
		// Set the gameobject the the last frame of the animation to look broken
		if( isBroken ) {
			animation.Play( this.brokenAnimation.name );
			this.GetComponent<BoxCollider>().enabled = false;
		}
			
	}
	// Don't blow up until we recieve the player touch
	
	public override void update () {
		
		// collideTime is 0 when idle; onRelease sets it to 0.2 to start the countdown.
		if( this.collideTime != 0) {
			
			this.collideTime -= Time.deltaTime;
			if( this.collideTime <= 0) {
				// Hurt any coliders
				foreach ( Collider c in this.collisions) {
					// The second check catches destroyed Unity objects, which compare equal to
					// null without being null references.
					if( c != null && !c.Equals(null) ) {
						this.hurtCollidee(c);
						// Resetting inside the loop means that if no collider survives,
						// collideTime stays negative and the loop reruns every frame.
						this.collideTime = 0;
					}
				}
			
			}
		}
	}
	
	public override bool onTouch (GameObject player) {
		Vector3 touchLoc = player.transform.position;
		Vector3 bombLoc = this.gameObject.transform.position;
		
		// Check to see if the distance between the player and barrel is small
		float dis = (touchLoc - bombLoc).magnitude;
		
		// The pot can be used only from within one tile width of the player; yellow marks out of
		// reach, green in reach.
		if( dis > astar.tileWidth) {
			highlight(Color.yellow);
		}		
		else {
			highlight(Color.green);
		}
		
		return (dis <= astar.tileWidth);
	}
	
	public override bool onRelease (GameObject player) {
		// If the pot is already broken we skip
		if( isBroken )  return false;

		// Turn off the collider
		GetComponent<BoxCollider>().enabled = false;	
		// Both colliders are disabled so the pot cannot trigger or be touched again.
		GetComponent<SphereCollider>().enabled = false;
		
		// Let any colliders that are found know
		collisions = Physics.OverlapSphere(transform.position, this._radius);
		// Overlaps are captured now and damaged 0.2 seconds later in update.
		collideTime = 0.2f;
		
		// Give xp for breaking pot
		MazeController mazeController = player.GetComponent<MazeController>();
		if( mazeController ) {
			mazeController.BreakObject(this.gameObject);
		}
		
		this.PlayDelayedAnimation(this.brokenAnimation.name,0.125f);
		isBroken = true;
		
		// Change the weights to make the path less appealing
		_pathWeight -= 5; 
		InteractableObject.astar.findNode(transform.position).weight -= 5;
		
		// Play explosion
		Instantiate(_explosionPrefab, transform.position, Quaternion.identity);
		
		
		
		return true;
	}
	
	// We want to be able to set this off with an enemy chasing us
	public void OnTriggerEnter(Collider colidee) {
		// onRelease returns early on broken pots, and then the BarrelBroken event below is not sent.
		bool released = this.onRelease(colidee.gameObject);
		
		// Let listeners know the player broke the barrel
		if( released && colidee.tag.Equals("Player")) {
			MazeEvent barrelBroken = ScriptableObject.CreateInstance<MazeEvent>();
            barrelBroken.Init(MazeEventType.BarrelBroken);
            barrelBroken.SetSource(this);
            NotifyListeners(barrelBroken, true);
		}
	}
	
	private void hurtCollidee(Collider collidee) {
		// If touching an exploding pot we need to set that one off
		ExplodingPot barrel = collidee.GetComponent<ExplodingPot>();
		if ( barrel) {
			// A neighbouring pot is released by passing itself as the player, so its
			// MazeController lookup finds nothing.
			barrel.onRelease(collidee.gameObject);
			return;
		}
			
		
		if (collidee.transform.FindChild("model") == null)
			return;
		
		
		Animation animation = collidee.transform.FindChild("model").GetComponent<Animation>();
		if( animation ) {
			
			float health = 0;
			CharacterData cData = collidee.gameObject.GetComponent<CharacterData>();
			if( cData != null) {
				animation.Play("hurt");
				// Pot damage ignores the hazard percent modifiers that other hazards apply.
				cData.RemoveHealth(this._damage);
				health = cData._health;
				
				// Send mazeevent of get hit if player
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
