/*
 * Groups every ScriptedObject under one game object into a cutscene and drives them together.
 * LoadCutscene must run first, since it creates the list that every other method walks. Play marks
 * the cutscene as started. Resume starts from the beginning through Play if the cutscene has not
 * been played since the last Reset; otherwise it resumes each object. UpdateCutscene advances
 * objects only while playing, and the cutscene counts as finished once every object reports done.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Cutscenes/Cutscene")]
public class Cutscene : MonoBehaviour {

    private List<ScriptedObject> _scriptedObjects = null;

    private bool _isPlaying = false;
    private string _cutsceneName;

    /// <summary>
    /// Set by Play and cleared by Reset; Resume reads it to choose between a fresh Play and
    /// resuming each object.
    /// </summary>
    private bool _wasPlayed = false;
    //---------------------------------------------

    public void LoadCutscene()
    {
        _isPlaying = false;
        _wasPlayed = false;
        _scriptedObjects = new List<ScriptedObject>();
        // GetComponentsInChildren also returns components on this game object itself. Each one is
        // initialised and loaded before it is added.
        ScriptedObject[] scripted = gameObject.GetComponentsInChildren<ScriptedObject>();
        foreach ( ScriptedObject script in scripted)
        {
            script.Init();
            script.Load();
            _scriptedObjects.Add(script);
        }
    }

    //---------------------------------------------

    public void SetCutsceneName(string ctName)
    {
        _cutsceneName = ctName;
    }

    public string GetCutsceneName()
    {
        return _cutsceneName;
    }

    //---------------------------------------------

    public void AddScriptedObject(ScriptedObject scripted)
    {
        // Objects added here are only initialised, not loaded, unlike the ones LoadCutscene finds.
        scripted.Init();
        _scriptedObjects.Add(scripted);
    }
    //---------------------------------------------

    public void Resume()
    {
        // Before any Play, or after a Reset, Resume starts from the beginning instead.
        if ( ! _wasPlayed)
        {
            Play ();
            return;
        }
        foreach ( ScriptedObject scriptObj in _scriptedObjects )
        {
            scriptObj.Resume ();
        }
        _isPlaying = true;
    }

    public void Play()
    {
        _wasPlayed = true;
        foreach ( ScriptedObject scriptObj in _scriptedObjects )
        {
            scriptObj.Play();
        }
        _isPlaying = true;
    }

    public void Reset()
    {
        _wasPlayed = false;
    }
    //---------------------------------------------

    public void Stop()
    {
        foreach (ScriptedObject scriptObj in _scriptedObjects)
        {
            scriptObj.Stop();
        }
        _isPlaying = false;
    }

	public void UpdateCutscene()
	{
        if (!_isPlaying)
            return;

        DoPlay(Time.deltaTime);
	}

    private void DoPlay(float deltaTime)
    {
        // Objects that report done are skipped, so each one advances until it finishes on its own.
        foreach (ScriptedObject scriptObj in _scriptedObjects)
        {
            if ( ! scriptObj.IsDone() )
            {
                scriptObj.DoNextUpdate(deltaTime);
            }
        }
    }

    public bool IsCutsceneFinished()
    {
        // An empty list counts as finished: the loop never runs and true is returned.
        bool result = true;
        foreach ( ScriptedObject scriptObj in _scriptedObjects)
        {
            if ( ! scriptObj.IsDone() )
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public Camera GetCutsceneCamera()
    {
        // Returns the camera of the first ScriptedCamera in list order, or null if there is none.
        foreach (ScriptedObject scriptObj in _scriptedObjects)
        {
            if ( scriptObj is ScriptedCamera )
            {
                ScriptedCamera cam = (ScriptedCamera)scriptObj;
                return cam.GetCamera();
            }
        }
        return null;
    }
}
