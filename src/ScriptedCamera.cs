/*
 * Drives a cutscene camera along the CameraTarget components found on this object and its
 * children, taken in order of object name. Load instantiates the camera prefab as a hidden child,
 * resolves look-at characters found by tag and sorts the targets; Reset then places the camera on
 * the first target. Load has to run before Play, which resets and shows the camera. Each
 * DoNextUpdate moves the camera at constant velocity toward the current target, blends or snaps
 * its view, waits out the target's delay and then advances through GetNextMoveTarget. After the
 * last target's delay ends, _currentMoveTarget becomes -1, which IsDone reports and which makes
 * DoNextUpdate do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Cutscenes/Scripted Camera")]
public class ScriptedCamera : ScriptedObject
{
  private List<CameraTarget> _moveTargets;
  /// <summary>
  /// -1 means no active target: before Play and after the last target.
  /// </summary>
  private int _currentMoveTarget = -1;

  private float _timeToArrive = 0.0f;
  private float _currentArrivalTime = 0.0f;
  private float _currentDelay = 0.0f;

  private Camera _cutSceneCamera = null;
  /// <summary>
  /// Velocity in units per second: the remaining displacement divided by the arrival time.
  /// </summary>
  private Vector3 _moveDirection = Vector3.zero;

  //For the Target Rotation / Position.
  private Vector3 _lastPosition = Vector3.zero;
  /// <summary>
  /// The view of the previous target, used as the start point when blending toward the current one.
  /// </summary>
  private Vector3 _lastRotation = Vector3.zero;

  public override void Init()
  {
    _currentMoveTarget = -1;
  }

  public override void Play()
  {
    Reset();
    _cutSceneCamera.gameObject.active = true;
  }

  public override void Resume()
  {
    _cutSceneCamera.gameObject.active = true;
  }

  public override void Stop()
  {
    _cutSceneCamera.gameObject.active = false;
  }

  public override void DoNextUpdate(float deltaTime)
  {
    if (_currentMoveTarget < 0)
      return;

    CameraTarget currentCameraTarget = _moveTargets[_currentMoveTarget];

    // Arrival time is clamped so the blend fraction never exceeds 1; with _timeToArrive 2, going
    // from 1.9 by 0.3 gives 2.0.
    if (_currentArrivalTime < _timeToArrive)
    {
      _currentArrivalTime += deltaTime;
      if (_currentArrivalTime > _timeToArrive)
        _currentArrivalTime = _timeToArrive;

      _cutSceneCamera.gameObject.transform.position += _moveDirection * deltaTime;

      if (!currentCameraTarget._lookInstantly)
      {
        if (currentCameraTarget._lookAtTarget != null)
        {
          // Half a second into a 2 s move gives fraction 0.25, so the camera looks at a point a
          // quarter of the way from the previous look point to the new one.
          Vector3 desiredLookAt = Vector3.Lerp(_lastPosition, currentCameraTarget._lookAtTarget.position, _currentArrivalTime / _timeToArrive);
          _cutSceneCamera.transform.LookAt(desiredLookAt);
        }
        else
        {
          Vector3 desiredEulerLook = Vector3.Lerp(_lastRotation, currentCameraTarget.transform.eulerAngles, _currentArrivalTime / _timeToArrive);
          _cutSceneCamera.transform.eulerAngles = desiredEulerLook;
        }
      }
    }
    else
    {
      // After arrival the delay counts down; once it is zero or below, the next update advances.
      if (_currentDelay > 0.0f)
      {
        _currentDelay -= deltaTime;
      }
      else
      {
        GetNextMoveTarget();
      }
    }

    // Instant-look targets re-aim every update, including during the delay, so a moving look-at
    // target stays framed.
    if (currentCameraTarget._lookInstantly)
    {
      if (currentCameraTarget._lookAtTarget != null)
      {
        _cutSceneCamera.transform.LookAt(currentCameraTarget._lookAtTarget.position);
      }
      else
      {
        _cutSceneCamera.transform.eulerAngles = currentCameraTarget.transform.eulerAngles;
      }
    }
  }

  public override void Load()
  {
    //Instantiate the Camera.
    GameObject tempCameraObject = (GameObject) GameObject.Instantiate(AssetLoader.Load("Cameras/CutsceneCamera", typeof(GameObject)));
    tempCameraObject.transform.parent = transform;

    _cutSceneCamera = tempCameraObject.GetComponent<Camera>();
    _cutSceneCamera.gameObject.active = false;

    //Setup and Instantiate the CameraTargets.
    List<CameraTarget> targets = new List<CameraTarget>();

    CameraTarget[] cameraTargets = gameObject.GetComponentsInChildren<CameraTarget>();

    foreach (CameraTarget target in cameraTargets)
    {
      if (target._targetCharacterTag != String.Empty)
      {
        // The character is looked up by tag once, at load time, and its transform is stored on the
        // target.
        GameObject targetCharacter = GameObject.FindGameObjectWithTag(target._targetCharacterTag);
        target._lookAtTarget = targetCharacter.transform;
      }

      targets.Add(target);
    }

    SetTargets(targets);
  }

  void SetTargets(List<CameraTarget> moveTargets)
  {
    _moveTargets = moveTargets;
    _moveTargets.Sort(new TargetSorter());

    Reset();
  }

  void Reset()
  {
    //Setup the Camera's Initial Positon.
    CameraTarget initialTarget = _moveTargets[0];
    _cutSceneCamera.gameObject.transform.position = initialTarget.gameObject.transform.position;

    _currentMoveTarget = 0;
    // Zero arrival time puts the first target straight into its delay, because the camera already
    // sits on it.
    _timeToArrive = 0;
    _currentArrivalTime = 0;
    _currentDelay = initialTarget._delayAtArrival;
  }

  void GetNextMoveTarget()
  {
    // Records the finished target's view so the next leg can blend from it.
    if (_moveTargets[_currentMoveTarget]._lookAtTarget != null)
    {
      _lastPosition = _moveTargets[_currentMoveTarget]._lookAtTarget.position;
      _lastRotation = _moveTargets[_currentMoveTarget]._lookAtTarget.eulerAngles;
    }
    else
    {
      _lastPosition = _moveTargets[_currentMoveTarget].transform.position;
      _lastRotation = _moveTargets[_currentMoveTarget].transform.eulerAngles;
    }

    _currentMoveTarget++;
    if (_currentMoveTarget >= _moveTargets.Count)
    {
      //We've reached the end.
      _currentMoveTarget = -1;
      return;
    }
    else
    {
      CameraTarget currentCameraTarget = _moveTargets[_currentMoveTarget];

      // A camera at (0,0,0), a target at (10,0,0) and _timeToArrive 5 give a speed of 2 units per
      // second.
      _moveDirection = currentCameraTarget.transform.position - _cutSceneCamera.gameObject.transform.position;

      _timeToArrive = currentCameraTarget._timeToArrive;

      //Setup the move Direction.
      if (_timeToArrive != 0.0f)
      {
        _moveDirection /= _timeToArrive;
      }
      else
      {
        //Automatically Move it.
        _cutSceneCamera.gameObject.transform.position = currentCameraTarget.transform.position;
      }

      _currentArrivalTime = 0.0f;
      _currentDelay = currentCameraTarget._delayAtArrival;
    }
  }

  public override bool IsDone()
  {
    return _currentMoveTarget < 0;
  }

  public Camera GetCamera()
  {
    return _cutSceneCamera;
  }


  #region TargetSorter Class

  private class TargetSorter : IComparer<CameraTarget>
  {
    public int Compare(CameraTarget a, CameraTarget b)
    {
      // Culture-sensitive string order, so a name like "T10" sorts before "T2".
      return a.name.CompareTo(b.name);
    }
  }
  #endregion
}
