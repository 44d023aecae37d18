/*
 * Plain data component for a camera cutscene target: a look-at transform and turn speed, plus
 * arrival time and delay.
 */
using UnityEngine;

[AddComponentMenu("Cutscenes/Camera Target")]
public class CameraTarget : MonoBehaviour {

    public string _targetCharacterTag;
    public Transform _lookAtTarget = null;
    public float _lookAtSpeed = 1.0f;
    public bool _lookInstantly = true;

    public float _timeToArrive = 0.0f;
    public float _delayAtArrival = 0.0f;
}
