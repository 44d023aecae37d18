/*
 * Plays a clip through the AudioSource once per interval. Timing is driven by the elapsed times
 * passed to DoUpdate, and an interval of zero or less disables playback.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaysoundAtIntervals : MonoBehaviour
{
    private AudioClip _clip;
    private float _intervalTime;
    private float _currentTime;

    public void Reset()
    {
        Reset(_clip, _intervalTime);
    }

    public void Reset(AudioClip clip, float interval)
    {
        _clip = clip;
        _currentTime = 0;
        _intervalTime = interval;
    }

    public void DoUpdate(float elapsed)
    {
        if (_intervalTime > 0)
        {
            _currentTime += elapsed;
            if (_currentTime >= _intervalTime)
            {
                audio.PlayOneShot(_clip);
                // Subtracting the interval keeps the overshoot. With an interval of 1 and ticks of
                // 0.6, the clip plays at 1.2 with 0.2 carried over, then again at 2.4. A single
                // call plays at most once.
                _currentTime -= _intervalTime;
            }

        }
    }
}
