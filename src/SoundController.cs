/*
 * Plays clips from the sounds list on this object's AudioSource, mostly only while a renderer
 * found on the object or its children is visible on screen. Update keeps looping audio in step
 * with visibility: it stops the loop when the object goes off screen and restarts it through
 * loopSound when it comes back. The play methods pick clips at random, by index range, by index or
 * by name. Invalid indices log a warning and fall back to playRandom, and every method does
 * nothing while no renderer has been found.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour {
    private AudioSource source;
    public List<AudioClip> sounds;
    private Renderer theRenderer;

    // Use this for initialization
    void Start () {
        source = GetComponent<AudioSource>();
        theRenderer = GetComponent<Renderer>();
        if (theRenderer == null) {
            theRenderer = GetComponentInChildren<Renderer>();
        }
        if (theRenderer == null) {
            Transform barrelTrans = transform.FindChild("rolling_barrel");
            if (barrelTrans != null) {
                theRenderer = barrelTrans.GetComponentInChildren<Renderer>();
            }
        }
    }
    
    // Update is called once per frame
    void Update () {
        // The renderer is searched for again on each frame while missing, so one added later is
        // still picked up.
        if (theRenderer == null) {
            theRenderer = GetComponent<Renderer>();
        }
        if (theRenderer == null) {
            theRenderer = GetComponentInChildren<Renderer>();
        }
        if (theRenderer == null) {
            return;
        }
        // Only looping audio is managed here; one-shot clips are left alone.
        if (gameObject.audio.loop) {
            if (!theRenderer.isVisible) {
                gameObject.audio.Stop();
            } else if (theRenderer.isVisible && !gameObject.audio.isPlaying) {
                loopSound();
            }
        }
    }

    /// <summary>
    /// Returns true only when a clip started. It returns false when no renderer exists, when the
    /// object is off screen without dontCheckOnScreen, when the source is already playing, or when
    /// sounds is empty.
    /// </summary>
    public bool playRandom(bool dontCheckOnScreen = false) {
        if (theRenderer == null) {
            return false;
        }
        if ((theRenderer.isVisible || dontCheckOnScreen) && !source.isPlaying) {
            int len = sounds.Count;
            if (len > 0) {
                // The int overload of Random.Range excludes its max, so the index runs from 0 to
                // len-1.
                gameObject.audio.PlayOneShot(sounds[Random.Range(0, len)]);
                return true;
            }
        }
        return false;
    }

    public void playRandomInRange(int min, int max, bool dontCheckOnScreen = false) {
        if (theRenderer == null) {
            return;
        }
        if (theRenderer.isVisible || dontCheckOnScreen) {
            // Example: min 0 and max 3 pick 0, 1 or 2. With only two sounds, a 2 logs a warning
            // and calls playRandom, which checks visibility and a busy source itself and ignores
            // dontCheckOnScreen.
            int sound = Random.Range(min, max);
            if (sound >= 0 && sound < sounds.Count) {
                gameObject.audio.PlayOneShot(sounds[sound]);
            } else {
                Debug.LogWarning("invalid sounds range called on " + gameObject);
                playRandom();
            }
        }
    }

    public void playSound(string name) {
        if (theRenderer == null) {
            return;
        }
        // The name lookup has no off-screen override and needs an idle source. The first clip with
        // a matching name plays, and an unknown name plays nothing.
        if (theRenderer.isVisible && !source.isPlaying) {
            for (int i = 0; i < sounds.Count; i++ ) {
                if (sounds[i].name.Equals(name)) {
                    gameObject.audio.PlayOneShot(sounds[i]);
                    return;
                }
            }
        }
    }

    public void playSound(int sound, bool dontCheckOnScreen = false) {
        if (theRenderer == null) {
            return;
        }
        if (theRenderer.isVisible || dontCheckOnScreen) {
            int count = sounds.Count;
            if (sound < count && sound >= 0) {
                gameObject.audio.PlayOneShot(sounds[sound]);
            } else {
                Debug.LogWarning("sound not found");
                playRandom();
            }
        }
    }

    public void loopSound () {
        if (gameObject.audio) {
            gameObject.audio.loop = true;
            // Needs at least one clip in sounds; the loop always uses the first one.
            gameObject.audio.clip = sounds[0];
        }
        if (theRenderer == null) {
            return;
        }
        if(theRenderer && theRenderer.isVisible)
            gameObject.audio.Play();
    }
    public void stopLoop () {
        // Only the loop flag is cleared, so the current clip plays to its end. Update then no
        // longer restarts it.
        gameObject.audio.loop = false;
    }
}
