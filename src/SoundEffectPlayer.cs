/*
 * Provides a static picker that loads one of four combat-start audio clips at random.
 */
using System;
using UnityEngine;

public class SoundEffectPlayer : MonoBehaviour {

	public SoundEffectPlayer ()
	{
	}

    public static AudioClip GetRandomStartCombat()
    {
        // The integer overload of Random.Range excludes its upper bound, so 1 to 4 are drawn with
        // equal chance. The default case only covers any other value.
        int soundIndex = UnityEngine.Random.Range(1,5);
        
        switch(soundIndex)
        {
        case 1:
            return AssetLoader.Load("Sounds/eyes_appering_1", typeof(AudioClip)) as AudioClip;
        case 2:
            return AssetLoader.Load("Sounds/eyes_appering_2", typeof(AudioClip)) as AudioClip;
        case 3:
            return AssetLoader.Load("Sounds/eyes_appering_3", typeof(AudioClip)) as AudioClip;
        case 4:
        default:
            return AssetLoader.Load("Sounds/eyes_appering_4", typeof(AudioClip)) as AudioClip;
        }
    }
}
