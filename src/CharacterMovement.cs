using UnityEngine;

/// <summary>
/// Moves the character toward a target point on the ground plane and can drag one attached block.
/// </summary>
public class CharacterMovement : MonoBehaviour
{

    public float accelerationRate = 1f;
    public float deccelerationRate = 20f;

    public float minimumMoveSpeed = 0.2f;
    public float maximumMoveSpeed = 8f;

    public float distanceToSnap = 0.0275f;

    public Vector3 externalForce = Vector3.zero;

    private Vector3 _lastAttachedPosition = Vector3.zero;
    private Vector3 _lastSoundPos = Vector3.zero;
    private int _tileWidth = 2;

    public const float DEFAULT_MOVE_SPEED = 8f;

    #region Private Variables
    private Vector3 _targetPosition;
    private float _targetSpeed;

    private float _speed;
    private Vector3 _velocity;
    private Vector3 _targetVelocity;

    private CharacterController _characterController;
    private Animation _characterAnimation;
    private SoundController _characterSound;

    private CharacterController _attatchedObject;
    private float _lastSoundTime;

    private bool _moving;
    #endregion

    #region Public Properties (targetLocation, moving, targetSpeed, attatchedObject)
    public Vector3 targetLocation
    {
        get
        {
            return _targetPosition;
        }
        set
        {
            //Recently set, so gimme a kick start :D
            if (_targetPosition != value || !_moving)
            {
                //if for some reason your speed is less than the minimum
                if (_velocity.magnitude < minimumMoveSpeed)
                    _velocity = (value - transform.position).normalized * minimumMoveSpeed;

				_lastSoundPos = value;
                _targetPosition = value;
                _moving = true;
            }
            //Just set it
            else
            {
                //if we are not moving anymore, we need to stop
                if (_velocity.magnitude == 0)
                    _moving = false;
            }
        }
    }

    public bool moving
    {
        get
        {
            return _moving;
        }
    }

    public float targetSpeed
    {
        get
        {
            return _targetSpeed;
        }
        set
        {
            _targetSpeed = value;
        }
    }


    //attatched object!
    public CharacterController attatchedObject
    {
        get
        {
            return _attatchedObject;
        }
        set
        {
            _attatchedObject = value;
        }
    }
    #endregion

    void Start()
    {
        _lastSoundTime = Time.time;
        _moving = false;

        // Tile width sets how far the character must move between footstep sounds.
        _tileWidth = GetComponent<TapControl>().tileWidth;

        _velocity = Vector3.zero;
        _speed = 0f;
        _characterController = GetComponent<CharacterController>();
        _characterAnimation = transform.FindChild("model").GetComponent<Animation>();
        _characterSound = GetComponent<SoundController>();
    }

    public void stopMovement()
    {
        _speed = 0f;
        _moving = false;

        _characterAnimation["walk"].speed = 1f;
        if (!_characterAnimation.IsPlaying("idle") && attatchedObject == null)
        {
            _characterAnimation.CrossFade("idle");
        }

        _velocity = Vector3.zero;
    }

    void Update()
    {
        // External forces act only on the ground plane.
        externalForce = new Vector3(externalForce.x, 0f, externalForce.z);

        if (attatchedObject != null)
        {
            InteractableObject blocker = attatchedObject.GetComponent<InteractableObject>();
            blocker.highlight(Color.green);

            //play moving sound
            if (!_moving)
            {
                audio.Stop();
                _characterSound.stopLoop();
            }
        }
        else
        {
            if (audio.loop)
            {
                audio.Stop();
                _characterSound.stopLoop();
            }
        }

        // While idle, an external force is applied once and then cleared.
        if (!_moving && externalForce != Vector3.zero)
        {
            _characterController.Move(externalForce * Time.deltaTime);
            externalForce = Vector3.zero;
        }

        if (_moving && (GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode))
        {
            /** Set Your Transform Y To Zero (as per dev request) **/
            Vector3 newPosition = transform.position;
            newPosition.y = 0f;
            transform.position = newPosition;

            /** The Target Direction **/
            Vector3 direction = _targetPosition - newPosition;
            float moveDistance = direction.magnitude;

            /** Set Up Your Target Velocity **/
            _targetVelocity = direction.normalized * Mathf.Min(Mathf.Max(distanceToSnap, moveDistance / minimumMoveSpeed), _targetSpeed);

            if (attatchedObject == null)
            {
                //Not attatched to an object (normal movement)
                if (_targetVelocity.magnitude > _velocity.magnitude)
                {
                    //accelerate due to intervention
                    _velocity = Vector3.Lerp(_velocity, _targetVelocity, Time.deltaTime * accelerationRate);
                }
                else
                {
                    //slow down due to naturalness
                    _velocity = Vector3.Lerp(_velocity, _targetVelocity, Time.deltaTime * deccelerationRate);
                }
            }
            else
            {
                //attatched to an object (player is pushing it!)
                if (_targetVelocity.normalized == _velocity.normalized || _velocity.normalized == Vector3.zero)
                {
                    _velocity = Vector3.Lerp(_velocity, _targetVelocity, Time.deltaTime * accelerationRate);
                    _lastAttachedPosition = new Vector3(Mathf.RoundToInt(attatchedObject.transform.position.x), 0f, Mathf.RoundToInt(attatchedObject.transform.position.z));
                }
                else
                {
                    //check for any sharp corners the character is trying to turn
                    Vector3 currentAttatchedPosition = new Vector3(Mathf.RoundToInt(attatchedObject.transform.position.x), 0f, Mathf.RoundToInt(attatchedObject.transform.position.z));

                    //if our attatched object is different, its safe to stop the player
                    if (currentAttatchedPosition != _lastAttachedPosition)
                    {
                        //this is just a nice "fudge" for some annoying bugs in maho madness
                        //the bugs happen when we have come across a messy corner where these stop conditions
                        //could mess up otherwise smooth movement
                        if (Mathf.RoundToInt(attatchedObject.transform.position.x) % 2 != 0)
                        {
                            if (Mathf.RoundToInt(attatchedObject.transform.position.z) % 2 != 0)
                            {
                                _velocity = Vector3.Lerp(_velocity, Vector3.zero, Time.deltaTime * accelerationRate);
                            }
                        }
                    }
                }
            }

            /** Make Sure The Y Velocity Stays At 0 **/
            _velocity.y = 0f;

            /** If We're Close To Reaching The Destination (or this frame's step would pass it) **/
            if (moveDistance < distanceToSnap || _velocity.magnitude < minimumMoveSpeed || moveDistance < (_velocity * Time.deltaTime).magnitude)
            {
                /* The Player Has Reached His Destination (Finalize) */
                stopMovement();
                return;
            }

            /** Make Sure the Character Animates **/

            if (attatchedObject == null)
            {
                _characterAnimation["walk"].speed = Mathf.Max(1f, _velocity.magnitude / 4f);

                if (!_characterAnimation.IsPlaying("walk"))
                {
                    _characterAnimation.Play("walk");
                }
            }

            /** Now Move! (Slide on Top of Ice) :D **/
            _characterController.Move((_velocity + externalForce) * Time.deltaTime);
            externalForce = Vector3.zero;

            /** If There is an Object to Drag As Well **/
            if (attatchedObject != null)
            {
                attatchedObject.Move(_velocity * Time.deltaTime);
                // The block is pinned to y = 0 just like the character.
                attatchedObject.transform.position = new Vector3(attatchedObject.transform.position.x, 0f, attatchedObject.transform.position.z);
                if (_velocity.magnitude > 0.05f && !audio.isPlaying)
                {
                    _characterSound.loopSound();
                }

                //check if we should be pulling or pushing
                if (direction.normalized == (transform.position - attatchedObject.transform.position).normalized)
                {
                    _characterAnimation["pull"].speed = Mathf.Max(0f, _velocity.magnitude / 3f);

                    if (!_characterAnimation.IsPlaying("pull"))
                    {
                        _characterAnimation.CrossFade("pull");
                    }
                }
                else
                {
                    _characterAnimation["push"].speed = Mathf.Max(0f, _velocity.magnitude / 3f);

                    if (!_characterAnimation.IsPlaying("push"))
                    {
                        _characterAnimation.CrossFade("push");
                    }
                }
            }

            /* Play Our Sounds */
            if (Vector3.Distance(_lastSoundPos, transform.position) > _tileWidth && _velocity.magnitude > _tileWidth) // Enough to doe?
            {
                _lastSoundPos = transform.position; // Yep!
                if (_lastSoundTime < Time.time && _velocity.magnitude > minimumMoveSpeed && this.targetSpeed != 0) //Ready for it?
                {
					float chVelocity = _velocity.magnitude;
					float goVelocity = _targetVelocity.magnitude;

					float adjMaxMoveSpeed = this.maximumMoveSpeed - chVelocity;
					float secDelay = this.minimumMoveSpeed;

					if (adjMaxMoveSpeed != 0 && goVelocity != 0) {
						// The delay grows as the speed falls below the maximum, for example (8 -
						// 6) / 4 * 0.2 gives 0.1, then raised to the 0.2 minimum.
						secDelay = secDelay * (adjMaxMoveSpeed / goVelocity);
					}

					if (secDelay <= minimumMoveSpeed)
						secDelay = minimumMoveSpeed;

					_lastSoundTime = Time.time + secDelay;
                    _characterSound.playRandomInRange(1, 5, false);
                }
            }

            // The controller barely moved even though velocity was requested, so something else
            // has held the character and it stops.
            if (_characterController.velocity.magnitude < distanceToSnap && _velocity.magnitude > distanceToSnap)
            {
                //Device like one of the abilies (Freeze!) took control of the player and set him to zero movement...stop!
                stopMovement();
            }
        }
    }
}
