/*
 * Plays sounds repeatedly at an interval, switching to a new clip and interval once each stage has
 * lasted its set time. Stages are kept sorted by interval, longest first. Reset starts the first
 * stage on the PlaysoundAtIntervals component added in Awake. DoUpdate, called by the owner with
 * elapsed seconds, forwards time to that player and moves through the stages. A _currentSwitch of
 * -1 means nothing is left to play. Add switches before calling Reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaySoundsOverTime : MonoBehaviour
{
    #region Data
    private class AudioTimeMap
    {
        public float timeInterval;
        public float timeToFire;
        public AudioClip audioToFire;

        public AudioTimeMap(float interval, float totalTime, AudioClip clip)
        {
            timeInterval = interval;
            timeToFire = totalTime;
            audioToFire = clip;
        }
    };
    #endregion

    private PlaysoundAtIntervals _player;
    private List<AudioTimeMap> _timeSwitches;

    private int _currentSwitch;
    private float _currentTime;

    #region Init

    public void Awake()
    {
        _player = gameObject.AddComponent<PlaysoundAtIntervals>();
        _timeSwitches = new List<AudioTimeMap>();

        _currentSwitch = 0;
        _currentTime = 0.0f;
    }

    public void Reset()
    {
        _currentSwitch = 0;
        _currentTime = 0.0f;
        
        if (_timeSwitches.Count > 0)
        {
            AudioTimeMap first = _timeSwitches[_currentSwitch];
            _player.Reset(first.audioToFire, first.timeInterval);
        }
        else
        {
            _currentSwitch = -1;
        }
    }

    public void AddTimeSwitch(float interval, float timeToSwitch, AudioClip clipToPlay)
    {
        AudioTimeMap newMap = new AudioTimeMap(interval, timeToSwitch, clipToPlay);

        int index = 0;
        foreach (AudioTimeMap map in _timeSwitches)
        {
            // The new stage goes before the first one with a shorter interval. With intervals 2
            // and 1, adding 1.5 inserts at index 1, giving 2, 1.5, 1. Equal intervals go after
            // existing ones.
            if (map.timeInterval < interval)
            {
                _timeSwitches.Insert(index, newMap);
                return;
            }
            ++index;
        }
        // We have the shortest interval so put at the end
        _timeSwitches.Add(newMap);
    }
    #endregion

    public void DoUpdate(float elapsed)
    {
        if (_currentSwitch < 0)
        {
            return;
        }

        _currentTime += elapsed;
        _player.DoUpdate(elapsed);

        AudioTimeMap currentInterval = _timeSwitches[_currentSwitch];
        if (_currentTime >= currentInterval.timeToFire)
        {
            _currentSwitch++;
            if (_currentSwitch >= _timeSwitches.Count)
            {
                // After the last stage, -1 makes DoUpdate return early until Reset is called.
                _currentSwitch = -1;
            }
            else
            {
                _player.Reset(_timeSwitches[_currentSwitch].audioToFire, _timeSwitches[_currentSwitch].timeInterval);
            }
            // Subtracting rather than zeroing carries overshoot into the next stage. With
            // timeToFire 3 and _currentTime 3.2, the next stage starts at 0.2. At most one stage
            // advances per call.
            _currentTime -= currentInterval.timeToFire;
        }
    }
}
