/*
 * Plain data component for a character cutscene target: an animation name, a sound, and arrival
 * timing.
 */
using UnityEngine;

[AddComponentMenu("Cutscenes/Character Target")]
public class CharacterTarget : MonoBehaviour {

    public string _animationToPlay;
    public AudioClip _soundToPlay = null;

    public float _timeToArrive = 0.0f;
    public float _delayAtArrival = 0.0f;
}
