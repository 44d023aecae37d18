using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Combat/Items/Item Sounds")]
//-------------------------------  Item Sounds ---------------------------------
// Contains list of items to be played and methods to access them. Used as a 
// component for items that play sounds.
//------------------------------------------------------------------------------
public class ItemSounds : MonoBehaviour {

	public List<AudioClip> _pickupSounds;		//list of sounds to play when picking up the item

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the index stays between zero and Count
	/// minus one.
	/// </summary>
	AudioClip GetRandomSound(List<AudioClip> audioList) {
		return audioList[Random.Range(0, audioList.Count)];
	}

	AudioClip PlayRandomSound(List<AudioClip> audioList) {
		AudioClip sound = GetRandomSound(audioList);
		audio.PlayOneShot(sound);
		return sound;
	}

	public AudioClip PlayRandomPickupSound() {
		// An empty or missing list plays nothing and returns null, so GetRandomSound never gets an
		// empty list.
		if(_pickupSounds == null || _pickupSounds.Count <= 0)
			return null;
		return PlayRandomSound(_pickupSounds);
	}
}
