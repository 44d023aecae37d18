using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger volume that drops characters not riding one of _platforms. Players play a fall, then
/// take damage and move to _safePoint once the fall clip ends. Other objects are destroyed.
/// </summary>
public class Precipice : InteractableObject {
    public List<MovingPlatform> _platforms;
    public Transform _safePoint;
    public int _damage;

    private float _transportDelay = 0;
    private Transform _transportedObject;

    float _timeDelay = 0;

    //The GameObejcts currently inside the trigger box
    List<GameObject> _objects;

    void OnTriggerEnter(Collider collidee) {
        //If the _objects list is uninitialized, initialize it
        if (_objects == null) {
            _objects = new List<GameObject>();
        }
        //Add the colliding GameObject to the list if it doesn't already contain it
        if (!_objects.Contains(collidee.gameObject)) {
            _objects.Add(collidee.gameObject);
        }

        // While a fall is pending or the 0.5 s cooldown runs, entering objects are only recorded.
        // The per-frame sweep in Update handles them later.
        if (_transportedObject != null || _timeDelay > 0)
            return;

        //If the colliding GameObject does not belong to a platform
        //Transport it.
        if (!checkPlatforms(collidee.gameObject)) {
            hurtPlayer(collidee.gameObject);
        }
    }

    void OnTriggerExit(Collider collidee) {
        //Remove the colliding gameObject from the list if it contains iit.
        if (_objects.Contains(collidee.gameObject)) {
            _objects.Remove(collidee.gameObject);
        }
    }

    /// <summary>
    /// Searches all the platforms for the given GameObject
    /// </summary>
    /// <returns><c>true</c>, if platforms was checked, <c>false</c> otherwise.</returns>
    /// <param name="obj">GameObject to be searched for.</param>
    private bool checkPlatforms(GameObject obj) {
        // An object counts as carried if it is one of the platforms itself or sits in a platform's
        // Objects list.
        foreach (MovingPlatform p in _platforms) {
            if (p.Objects.Contains(obj))
                return true;
            if (p.gameObject == obj)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Removing the object from _objects keeps the Update sweep from hurting it twice. A player
    /// without a model Animation is moved to _safePoint at once, with no damage.
    /// </summary>
    private void hurtPlayer(GameObject collidee) {
        GetComponent<SoundController>().playSound(0, true);

        //Remove the inital transport from the list
        if (_objects.Contains(collidee))
            _objects.Remove(collidee);


        if (collidee.tag == "Player") {
            GetComponent<SoundController>().playRandomInRange(1, 3, true);
            Animation anim = collidee.transform.FindChild("model").GetComponent<Animation>();
            if (anim) {
                CharacterMovement move = collidee.GetComponent<CharacterMovement>();
                move.enabled = false;
                anim.Play("fall");
                anim.PlayQueued("idle");
                // The fall clip's length sets how long Update waits before applying damage and the
                // respawn.
                _transportDelay = anim.GetClip("fall").length;
                _transportedObject = collidee.transform;

                GameObject effect = (GameObject)Instantiate(AssetLoader.Load("Effects/FallEffect", typeof(GameObject)));
                effect.transform.position = collidee.transform.position;
            }
            else {
                //If the colliding GameObject is the player. Teleport him.
                collidee.transform.position = _safePoint.position;
            }
        }
        else {
            //Otherwise, destroy the colliding GameObject
            Destroy(collidee);
        }

    }

    public void Update() {
        //If the delay is done, check objects for punishment.
        if (_transportDelay <= 0 ) {
           
            // The list is only created in OnTriggerEnter, so nothing is swept until something has
            // entered.
            if (_objects == null)
                return;

            //Check every object in the _objects list for death
            foreach (GameObject obj in new List<GameObject>(_objects)) {
                if (!checkPlatforms(obj)) {
                    hurtPlayer(obj);
                }
            }
        } else {
            _transportDelay -= Time.deltaTime;
            // Damage, death handling, the teleport and both events happen once, on the frame the
            // delay crosses zero.
            if (_transportDelay <= 0) {
                CharacterMovement move = _transportedObject.GetComponent<CharacterMovement>();
                move.enabled = true;

                // health stays 0 when there is no CharacterData, so a character with sounds takes
                // the death branch.
                float health = 0f;
                CharacterData data = _transportedObject.gameObject.GetComponent<CharacterData>();
                if (data != null) {
                    data.RemoveHealth(_damage);
                    health = data._health;
                }
	           
                CharacterSounds sound = _transportedObject.gameObject.GetComponent<CharacterSounds>();
                if (sound) {
                    if (health > 0f) {
                        sound.PlayRandomDamageSound();
                    }
                    else {
                        Animation anim = _transportedObject.FindChild("model").GetComponent<Animation>();
                        if (anim) {
                            sound.PlayRandomDieSound();
                            anim.CrossFade("die");
                        }
	                    EngageEnemy enemy = _transportedObject.gameObject.GetComponent<EngageEnemy>();
			            if (enemy != null) {
				            enemy.killEnemy();
			            }
                    }
                }
                // The character is moved to _safePoint after damage, even when it died.
                _transportedObject.position = _safePoint.position;
	            _transportedObject = null;

                MazeEvent _event = ScriptableObject.CreateInstance<MazeEvent>();
                _event.Init(MazeEventType.HitByHazard);
                _event.SetSource(this);
                NotifyListeners(_event, true);

                MazeEvent fallEvent = ScriptableObject.CreateInstance<MazeEvent>();
                fallEvent.Init(MazeEventType.FellInPrecipice);
                fallEvent.SetSource(this);
                NotifyListeners(fallEvent, true);

                // For 0.5 s after a respawn, OnTriggerEnter only records new entries.
                _timeDelay = 0.5f;
            
            }
        }

        //Countdown to second check after the platform movement
        if (_timeDelay > 0) {
            _timeDelay -= Time.deltaTime;
        }
    }
}
