/*
 * Plays a random clip from one of several inspector-filled clip lists through the attached
 * AudioSource, returning the clip played, or null when that list is null or empty. Most kinds play
 * as one-shots over whatever is already sounding. Stun instead sets the source's own clip on loop,
 * and unstun ends that loop before playing its own clip. CharacterData.SetHealth calls the revive
 * sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Combat/Characters/Character Sounds")]
[RequireComponent (typeof(AudioSource))]
public class CharacterSounds : MonoBehaviour {
    //This is a simple foundataion for all characters interms of sounds.
    //If there isn't a corresponding sound, the sound will not be played.

    //KEEP THIS UP TO DATE WITHING THE INSPECTOR!
    public List<AudioClip> _damagedSounds;
    public List<AudioClip> _winSounds;
    public List<AudioClip> _loseSounds;
    public List<AudioClip> _dieSounds;
    public List<AudioClip> _blockSounds;
    public List<AudioClip> _blockedSounds;
    public List<AudioClip> _badSounds;
    public List<AudioClip> _stunSounds;
    public List<AudioClip> _unstunSounds;
    public List<AudioClip> _reviveSounds;

    public AudioClip PlayRandomDamageSound()
    {
        if (_damagedSounds == null || _damagedSounds.Count <= 0)
            return null;
        return PlayRandomSound(_damagedSounds);
    }

    public AudioClip PlayRandomWinSound()
    {
        if (_winSounds == null || _winSounds.Count <= 0)
            return null;
        return PlayRandomSound(_winSounds);
    }

    public AudioClip PlayRandomLoseSound()
    {
        if (_loseSounds == null || _loseSounds.Count <= 0)
            return null;
        return PlayRandomSound(_loseSounds);
    }

    public AudioClip PlayRandomDieSound()
    {
        if (_dieSounds == null || _dieSounds.Count <= 0)
            return null;
        return PlayRandomSound(_dieSounds);
    }

    public AudioClip PlayRandomBlockSound()
    {
        if (_blockSounds == null || _blockSounds.Count <= 0)
            return null;
        return PlayRandomSound(_blockSounds);
    }

    public AudioClip PlayRandomBlockedSound()
    {
        if (_blockedSounds == null || _blockedSounds.Count <= 0)
            return null;
        return PlayRandomSound(_blockedSounds);
    }

    public AudioClip PlayRandomBadSound()
    {
        if (_badSounds == null || _badSounds.Count <= 0)
            return null;
        return PlayRandomSound(_badSounds);
    }

    public AudioClip PlayRandomStunSound()
    {
        if (_stunSounds == null || _stunSounds.Count <= 0)
            return null;
        // The stun clip becomes the source's looping clip, so it keeps playing until
        // PlayRandomUnstunSound clears the loop and stops the source.
        audio.loop = true;
        audio.clip = GetRandomSound(_stunSounds);
        audio.Play();
        return audio.clip;
    }

    public AudioClip PlayRandomUnstunSound()
    {
        // The loop is stopped before the empty-list check, so an unstun with no clips still ends a
        // stun loop.
        if (audio.loop)
        {
            audio.loop = false;
            audio.Stop();
        }
        if (_unstunSounds == null || _unstunSounds.Count <= 0)
            return null;
        return PlayRandomSound(_unstunSounds);
    }

    public AudioClip PlayRandomReviveSound()
    {
        if (_reviveSounds == null || _reviveSounds.Count <= 0)
            return null;
        return PlayRandomSound(_reviveSounds);
    }

    private AudioClip GetRandomSound(List<AudioClip> audioList)
    {
        // Range with int arguments excludes the upper bound, so with 3 clips the index is 0, 1 or
        // 2; every caller checks that the list is non-empty first.
        return audioList[UnityEngine.Random.Range(0, audioList.Count)];
    }

    private AudioClip PlayRandomSound(List<AudioClip> audioList)
    {
        AudioClip audioClip = GetRandomSound(audioList);
        // PlayOneShot mixes the clip over the source without replacing audio.clip, so a looping
        // stun clip keeps going underneath.
        audio.PlayOneShot(audioClip);
        return audioClip;
    }
}
