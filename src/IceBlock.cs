/*
 * Drives a meltable ice block that either a tap-and-release pushes along one grid axis or a
 * spawner launches. start builds a ticking sound schedule across TimeToMelt and a hidden icon
 * above the block. update then shrinks the block until it is destroyed at the end of TimeToMelt,
 * and moves it while _moving is set. When a player pushed it, update also drags that player with
 * the block for about half a second, then restores the player's idle animation and free movement.
 * pushBlock and spawnBlock are the two ways motion begins; both set the _direction and _moving
 * that update reads.
 */
using UnityEngine;

//Attach to objects that are interactable
public class IceBlock : InteractableObject {
	
	public float MAX_SPEED = 12;
	Vector3 _direction = Vector3.zero;
	CharacterController _movementControl;
	float _speed;
	/// <summary>
	/// Seconds since the last push. Under 0.5 applies force to the player, and between 0.5 and 1
	/// the player is released.
	/// </summary>
	float _timeSincePush;
	/// <summary>
	/// Set only by pushBlock, so a block started by spawnBlock skips every player branch in update
	/// until someone pushes it.
	/// </summary>
	CharacterMovement _playerMover;
	public float TimeToMelt;
	float spawnTime;
	bool _moving = false;
	PlaySoundsOverTime _ticker;
	float _lastTime;
	
	int iconFadeTime = 1;
	public GameObject _blockIcon;
	float iconActivateTime;
	
	public override void start()
	{
		_movementControl = GetComponent<CharacterController>();
		spawnTime = Time.time;
		_lastTime = spawnTime;
		
		_ticker = gameObject.AddComponent<PlaySoundsOverTime>();
		// With TimeToMelt 5 the first call gets 3 and the second gets the remaining 2; with
		// TimeToMelt 2 only the second call is made, with 2.
		float time = TimeToMelt;
	
		if(time >= 3)
		{
			_ticker.AddTimeSwitch(0.25f, 3f, (AudioClip)AssetLoader.Load("Sounds/Interactables/Tick_1", typeof(AudioClip)));
			time -= 3;
		}
		if(time > 0)
		{
			_ticker.AddTimeSwitch(1f, time, (AudioClip)AssetLoader.Load("Sounds/Interactables/Tick_1", typeof(AudioClip)));
		}
		_ticker.Reset();
		
		
		// Replaces the prefab reference with a copy 3.5 units above the block, hidden, drawn 5
		// render queue slots later than its material's default, and parented so it follows the
		// block.
		_blockIcon = (GameObject)Instantiate(_blockIcon, new Vector3(transform.position.x,transform.position.y+3.5f,transform.position.z), Quaternion.identity);
		_blockIcon.active = false;
		_blockIcon.renderer.material.renderQueue = _blockIcon.renderer.material.renderQueue + 5;
		_blockIcon.transform.parent = gameObject.transform;
	}

	public override void update()
	{
		// The ticker gets the real time since the previous update, tracked in _lastTime.
		_ticker.DoUpdate(Time.time - _lastTime);
		_lastTime = Time.time;
		
		// Scale falls linearly from 1 at spawnTime to 0 at spawnTime + TimeToMelt. With TimeToMelt
		// 10 and 7.5 s elapsed: 1 - 2.5/10 = 0.75, and Lerp(1, 0, 0.75) gives 0.25.
		float scale = Mathf.Lerp(1f, 0, 1 - (spawnTime + TimeToMelt - Time.time) / TimeToMelt);
		if(scale <= 0)
		{
			// DestroyObject takes effect at the end of the frame, so the rest of this update still
			// runs once; the pushing player, if any, is freed here.
			DestroyObject(this.gameObject);
			if(_playerMover)
			{
				_playerMover.transform.FindChild("model").GetComponent<Animation>().CrossFade("idle");
				_playerMover.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
			}
		}
		else
		{
			// Height follows scale directly, while width and depth never drop below 0.6.
			transform.FindChild("iceblock").localScale = new Vector3(Mathf.Clamp(scale, 0.6f, 1f), scale, Mathf.Clamp(scale,0.6f,1f));
		}
		if(_moving)
		{
			// The block stops when its rounded horizontal velocity is zero after speed has built
			// past 0.5. The speed check keeps the first frames, while velocity is still zero, from
			// ending the move.
			if(new Vector3(Mathf.Round(_movementControl.velocity.x), 0, Mathf.Round(_movementControl.velocity.z)) == Vector3.zero && Mathf.Round(_speed) != 0)
			{
				_moving = false;
				_speed = 0;
				_direction = Vector3.zero;
			}
			else
			{
				// Eases toward MAX_SPEED: at 60 fps each frame closes 10% of the gap, so from 0
				// the first frame gives 1.2.
				_speed = Mathf.Lerp(_speed, MAX_SPEED, Time.deltaTime*6);
				_movementControl.Move(_direction*_speed*Time.deltaTime);
				// For the first half second the player faces the block, and the block's velocity
				// is added to externalForce each frame.
				if(_timeSincePush < 0.5f && _playerMover != null)
				{ //Based on empirical testing, roughly 0.5 seconds of force on the player is desirable.
					_playerMover.gameObject.transform.LookAt(this.transform);
					_playerMover.externalForce += _movementControl.velocity;
				}
				else if(_timeSincePush > 0.5f && _timeSincePush < 1f && _playerMover != null)
				{
					_playerMover.transform.FindChild("model").GetComponent<Animation>().CrossFade("idle");
					_playerMover.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
				}
				_timeSincePush += Time.deltaTime;
			}
		}
		else
		{
			// While the block rests, _timeSincePush advances only inside these two windows. At 0,
			// as for a block never pushed, neither branch runs.
			if(_timeSincePush < 0.5f && _timeSincePush > 0 && _playerMover != null)
			{ //Based on empirical testing, roughly 0.5 seconds of force on the player is desirable.
				_playerMover.gameObject.transform.LookAt(this.transform);
				_playerMover.externalForce += _movementControl.velocity;
				_timeSincePush += Time.deltaTime;
			}
			else if(_timeSincePush > 0.5f && _timeSincePush < 1f && _playerMover != null)
			{
				_playerMover.transform.FindChild("model").GetComponent<Animation>().CrossFade("idle");
				_playerMover.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NONE;
				_timeSincePush += Time.deltaTime;
			}
		}
		// The icon reappears at full opacity on any frame the current player is in range of a
		// resting block, restarting its one-second fade.
		if(inRange(GameManager.GetCurrentPlayer().gameObject) && !_moving)
		{
			_blockIcon.active = true;
			iconActivateTime = Time.time;
		}
		if(_blockIcon.active)
		{
			// Alpha is the remaining fade time over iconFadeTime: 0.25 s after activation it is
			// 0.75, and once the second is spent the icon hides.
			if(iconFadeTime - (Time.time - iconActivateTime) >= 0)
			{
				float alpha = (iconFadeTime - (Time.time - iconActivateTime))/iconFadeTime;
				Color transparency = new Color(1, 1, 1, alpha);
				_blockIcon.renderer.material.SetColor("_Color", transparency);
			}
			else
			{
				_blockIcon.active = false;
			}
		}
	}

	public override bool onTouch(GameObject player)
	{
		if(inRange(player))
		{
			highlight(Color.green);
			return true;
		}
		else
		{
			highlight(Color.yellow);
			return false;
		}
	}

	/// <summary>
	/// Release always tries a push and returns false whatever pushBlock does.
	/// </summary>
	public override bool onRelease(GameObject player)
	{
		pushBlock(player.transform);
		return false;
	}
	
	public void pushBlock(Transform player)
	{
		// The player-to-block direction must lie near one axis and is snapped to it, so (0.2, 0,
		// -0.98) becomes (0, 0, -1). Diagonal approaches return without changing anything.
		Vector3 direction = (transform.position - player.position).normalized;
		if(Mathf.Abs(direction.x) < 0.3f && Mathf.Abs(direction.z) > 0.7f)
		{
			direction.x = 0;
			direction.y = 0;
			direction.z = Mathf.Round(direction.z);
			direction = direction.normalized;
		}
		else if(Mathf.Abs(direction.x) > 0.7f && Mathf.Abs(direction.z) < 0.3f)
		{
			direction.x = Mathf.Round(direction.x);
			direction.z = 0;
			direction.y = 0;
			direction = direction.normalized;
		}
		else return;
		
		_direction = direction;
		_moving = true;
		// Puts the player at height 0, one tile width minus 0.2 behind the block on the push axis,
		// then turns it 90 degrees about its own up axis.
		player.position = new Vector3(transform.position.x, 0, transform.position.z) - direction*(astar.tileWidth-0.2f);
		player.transform.Rotate(0, 90, 0, Space.Self);
		player.transform.FindChild("model").GetComponent<Animation>()["push"].speed = 1;
		player.transform.FindChild("model").GetComponent<Animation>().CrossFade("push");
		// Player input is restricted to NORTH while pushing; update lifts this once the push
		// window ends or the block melts.
		player.GetComponent<TapControl>().movementConstraint = TapControl.MovementConstraint.NORTH;
		_playerMover = player.GetComponent<CharacterMovement>();
		_timeSincePush = 0;
	}
	
	/// <summary>
	/// Starts moving at once with the given direction and melt time, with no player attached.
	/// </summary>
	public void spawnBlock(Vector3 direction, float meltTime)
	{
		_direction = direction;
		_moving = true;
		TimeToMelt = meltTime;
		InitializeSubject();
	}
}
