/*
 * Moves a tagged character through the CharacterTarget components found on this object and its
 * children, taken in order of object name, playing each target's animation and sound when it
 * arrives. Load finds the character by _characterTag, takes its BaseCharacterController and
 * collects the targets. Play places the character on the first target and starts that target's
 * animation and sound. DoNextUpdate moves the character at constant velocity while facing its
 * direction of travel. On arrival it snaps onto the target, triggers the target's animation and
 * sound once, counts down the delay and advances. After the last target _currentMoveTarget is -1,
 * which IsDone reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Cutscenes/Scripted Character")]
public class ScriptedCharacter : ScriptedObject
{
  public string _characterTag;
  private BaseCharacterController _characterToScript;

  private List<CharacterTarget> _moveTargets;
  private int _currentMoveTarget = -1;

  float _timeToArrive = 0.0f;
  float _currentArrivalTime = 0.0f;

  Vector3 _moveDirection;
  float _currentDelay = 0.0f;
  /// <summary>
  /// Limits the arrival actions to one run per target; it is cleared on each advance.
  /// </summary>
  private bool _hasArrivedAlready = false;

  public override void Init()
  {
    _currentMoveTarget = -1;
  }

  public override void Play()
  {
    // A zero arrival time makes the first DoNextUpdate go straight to the arrival branch for
    // target 0.
    _timeToArrive = 0.0f;
    _currentArrivalTime = 0.0f;
    _currentDelay = _moveTargets[0]._delayAtArrival;
    _currentMoveTarget = 0;
    _hasArrivedAlready = false;

    CharacterTarget initialTarget = _moveTargets[0];

    _characterToScript.gameObject.transform.position = initialTarget.gameObject.transform.position;

    // With no travel time to target 0, the character is turned to face along that target's forward
    // direction.
    if (initialTarget._timeToArrive <= 0.0f)
    {
      _characterToScript.transform.LookAt(initialTarget.transform.position + initialTarget.transform.forward);
    }

    if (initialTarget._animationToPlay != null)
    {
      _characterToScript.GetAnimator().CrossFade(initialTarget._animationToPlay);
    }

    // Adds an AudioSource through the legacy audio property if none is attached.
    if (audio == null)
      gameObject.AddComponent<AudioSource>();

    if (audio)
    {
      audio.PlayOneShot(initialTarget._soundToPlay);
    }
  }

  public override void DoNextUpdate(float deltaTime)
  {
    if (_currentMoveTarget < 0)
      return;

    if (_currentArrivalTime < _timeToArrive)
    {
      _currentArrivalTime += deltaTime;

      Vector3 pos = _characterToScript.gameObject.transform.position + (_moveDirection * (deltaTime));
      // Facing the next step's position turns the character toward its direction of travel.
      _characterToScript.transform.LookAt(pos);
      _characterToScript.gameObject.transform.position = pos;
    }
    else
    {
      if (!_hasArrivedAlready)
      {
        CharacterTarget currentCharacterTarget = _moveTargets[_currentMoveTarget];

        _characterToScript.GetAnimator().CrossFade(currentCharacterTarget._animationToPlay);

        if (currentCharacterTarget._soundToPlay != null && audio)
        {
          audio.PlayOneShot(currentCharacterTarget._soundToPlay);
        }

        // Snapping onto the target removes any offset left by the fixed per-frame steps.
        _characterToScript.gameObject.transform.position = currentCharacterTarget.gameObject.transform.position;
        _hasArrivedAlready = true;
      }

      if (_currentDelay > 0.0f)
      {
        _currentDelay -= deltaTime;
      }
      else
      {
        GetNextMoveTarget();
      }
    }
  }

  public override void Load()
  {
    //Find the Object with Level Tag on it.
    GameObject character = GameObject.FindGameObjectWithTag(_characterTag);
    _characterToScript = character.GetComponent<BaseCharacterController>();

    List<CharacterTarget> targets = new List<CharacterTarget>();

    CharacterTarget[] tempCharacterTargets = gameObject.GetComponentsInChildren<CharacterTarget>();

    foreach (CharacterTarget target in tempCharacterTargets)
    {
      targets.Add(target);
    }

    SetTargets(targets);
  }

  void SetTargets(List<CharacterTarget> moveTargets)
  {
    // An empty or null list leaves the existing targets unchanged.
    if (moveTargets == null || moveTargets.Count <= 0)
      return;

    _moveTargets = moveTargets;
    _moveTargets.Sort(new TargetSorter());
  }

  void GetNextMoveTarget()
  {
    _hasArrivedAlready = false;

    _currentMoveTarget++;


    if (_currentMoveTarget >= _moveTargets.Count)
    {
      _currentMoveTarget = -1;
    }
    else
    {
      CharacterTarget currentCharacterTarget = _moveTargets[_currentMoveTarget];

      _moveDirection = currentCharacterTarget.transform.position - _characterToScript.transform.position;

      _timeToArrive = currentCharacterTarget._timeToArrive;

      //Setup the move Direction.
      if (_timeToArrive != 0.0f)
      {
        _moveDirection /= _timeToArrive;
      }
      else
      {
        // With zero travel time the character does not move here; the forward direction is used
        // only to turn it, and the next update's arrival branch snaps it onto the target.
        _moveDirection = currentCharacterTarget.transform.forward;
        Vector3 pos = _characterToScript.gameObject.transform.position + (_moveDirection * Time.deltaTime);

        _characterToScript.transform.LookAt(pos);
      }

      _currentArrivalTime = 0.0f;
      _currentDelay = currentCharacterTarget._delayAtArrival;
    }
  }

  public override bool IsDone()
  {
    return _currentMoveTarget < 0;
  }

  private class TargetSorter : IComparer<CharacterTarget>
  {
    public int Compare(CharacterTarget a, CharacterTarget b)
    {
      return a.name.CompareTo(b.name);
    }
  }
}
