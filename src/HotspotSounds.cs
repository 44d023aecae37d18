using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Utility class attached onto Hotspots --> plays sounds per the hotspot.
/// </summary>
[AddComponentMenu("Combat/Hotspot/Sounds")]
[RequireComponent(typeof(AudioSource))]
public class HotspotSounds : MonoBehaviour
{
	/// <summary>
	/// List of potential sounds to be played upon destruction.
	/// </summary>
	public List<AudioClip> _destroyedSounds;

	/// <summary>
	/// Play a random destroyed sound. Returns the clip that was played.
	/// </summary>
	public AudioClip PlayRandomDestroyedSound()
	{
		// A missing or empty list returns null and plays nothing.
		if (_destroyedSounds == null || _destroyedSounds.Count <= 0)
		{
			return null;
		}
		
		return PlayRandomSound(_destroyedSounds);
	}

	/// <summary>
	/// Retrieve a random sound from a given list.
	/// </summary>
	/// <param name="audioList"></param>
	/// <returns></returns>
	private AudioClip GetRandomSound(List<AudioClip> audioList)
	{
		// The integer Range excludes its upper bound, so with 3 clips the index is 0, 1 or 2.
		return audioList[UnityEngine.Random.Range(0, audioList.Count)];
	}
	
	/// <summary>
	/// Plays a random sound from the list given and returns the clip played.
	/// </summary>
	/// <param name="audioList"></param>
	private AudioClip PlayRandomSound(List<AudioClip> audioList)
	{
		AudioClip clip = GetRandomSound(audioList);
		// PlayOneShot lets clips overlap on the required AudioSource without stopping one already
		// playing.
		audio.PlayOneShot(clip);
		return clip;
	}
}
