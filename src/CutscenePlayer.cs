/*
 * Owns the cutscenes found under a container, keyed by game object name, and runs at most one at a
 * time. A stack holds cutscenes that are paused or queued. Awake must run before LoadCutscenes,
 * because it creates the dictionary and the stack. PlayCutscene stops the current cutscene and
 * starts another, while PushAndPlayCutscene pauses the current one onto the stack first. Each
 * frame, Update advances the current cutscene; once it finishes, Update stops it and resumes the
 * cutscene on top of the stack. Every transition is announced to listeners as a CutsceneEvent
 * carrying the cutscene name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Cutscenes/Cutscene Player")]
public class CutscenePlayer : CutsceneEventSubject {

    private Dictionary<string, Cutscene> _cutscenes = null;
    private Stack<Cutscene> _cutscenesToPlay = null;
    private Cutscene _currentCutscene = null;

    //---------------------------------------------

    public static CutscenePlayer CreateCutscenePlayer()
    {
        // Instantiates the player prefab through the asset loader; the prefab must carry a
        // CutscenePlayer component.
        GameObject pref = (GameObject)GameObject.Instantiate( AssetLoader.Load("Miscellaneous/CutscenePlayer", typeof(GameObject) ) );

        return pref.GetComponent<CutscenePlayer>();
    }

    //---------------------------------------------

    public void Awake()
    {
        InitializeSubject();

        _cutscenes = new Dictionary<string, Cutscene>();
        _cutscenesToPlay = new Stack<Cutscene>();
    }

    //---------------------------------------------

    public void LoadCutscenes(GameObject cutsceneContainer)
    {
        Cutscene[] cutscenes = cutsceneContainer.GetComponentsInChildren<Cutscene>();
        foreach ( Cutscene cutscene in cutscenes )
        {
            cutscene.LoadCutscene();

			CutsceneEvent evt = ScriptableObject.CreateInstance<CutsceneEvent>();
			evt.Init( CutsceneEventType.CutsceneLoaded );
			evt.SetSource( this );
			evt.SetObject(cutscene.gameObject.name);
			// The loaded event goes out before the cutscene is registered, so a listener reacting
			// to it cannot yet find that name through this player.
			NotifyListeners( evt, true );
		
            cutscene.SetCutsceneName( cutscene.gameObject.name );
            // Dictionary.Add throws if two cutscene objects share a name.
            _cutscenes.Add( cutscene.gameObject.name, cutscene );
        }
    }

    //---------------------------------------------

    public void Update()
    {
		if ( _currentCutscene == null )
		{
			return;
		}

        // When the current cutscene is finished, stop it and resume the most recently pushed one.
        // If the stack is empty, return without updating.
        if (IsCurrentCutsceneFinished())
        {
            // Stopping also resets the cutscene, so a later Resume of it starts over through Play.
            StopCurrentCutscene();
            _currentCutscene = null;

            if ( _cutscenesToPlay.Count > 0 )
            {
                _currentCutscene = _cutscenesToPlay.Pop();
                // Resume continues a paused cutscene, but starts from the beginning one that was
                // pushed without being played.
                _currentCutscene.Resume();

				CutsceneEvent evt = ScriptableObject.CreateInstance<CutsceneEvent>();
				evt.Init( CutsceneEventType.CutsceneResumed );
				evt.SetSource( this );
				evt.SetObject(_currentCutscene.gameObject.name);
				NotifyListeners( evt, true );
			
            }
            else
            {
                return;
            }
        }
        // Also runs on the frame a stacked cutscene is resumed, so that cutscene advances
        // immediately.
        _currentCutscene.UpdateCutscene();
    }

	public bool IsPlaying()
	{
		// True while a cutscene is current, even one that has finished but that Update has not yet
		// stopped.
		return ( _currentCutscene != null );
	}

    public bool IsPlaying(string cutsceneName)
    {
        if (_currentCutscene == null ||
            ! _cutscenes.ContainsKey(cutsceneName))
        {
            return false;
        }

        return (_currentCutscene == _cutscenes[cutsceneName]);
    }

    //---------------------------------------------

    public bool PushCutscene(string cutsceneName)
    {
        // Update only pops the stack after a current cutscene finishes. A push made while nothing
        // is playing therefore waits until another cutscene is played and finishes.
        if ( ! _cutscenes.ContainsKey( cutsceneName ) )
        {
            return false;
        }
        _cutscenesToPlay.Push( _cutscenes[cutsceneName] );
        return true;
    }

    public bool PushAndPlayCutscene(string cutsceneName)
    {
        if (!_cutscenes.ContainsKey(cutsceneName))
        {
            return false;
        }

        if ( _currentCutscene != null )
        {
            // Pausing pushes the current cutscene so it resumes after the new one finishes. It
            // also leaves nothing current, so the stop inside PlayCutscene does not touch it.
            PauseCurrentCutscene();
        }

        PlayCutscene( cutsceneName );
        return true;
    }

    public void ClearCutsceneStack()
    {
        _cutscenesToPlay.Clear();
        // Besides emptying the queue, this stops the current cutscene and sends its stopped or
        // finished event.
        StopCurrentCutscene();
    }

    public bool PlayCutscene(string cutsceneName)
    {
        if ( ! _cutscenes.ContainsKey( cutsceneName ) )
        {
            return false;
        }

        // Stops whatever is current, including the requested cutscene itself, which is then played
        // again.
        StopCurrentCutscene();
        _currentCutscene = _cutscenes[cutsceneName];
        _currentCutscene.Play();
		
		CutsceneEvent evt = ScriptableObject.CreateInstance<CutsceneEvent>();
		evt.Init( CutsceneEventType.CutscenePlayed );
		evt.SetSource( this );
        evt.SetObject(_currentCutscene.gameObject.name);
		NotifyListeners( evt, true );
		
        return true;
	}	
		
	//---------------------------------------------
	
    public void PauseCurrentCutscene()
    {
        // Requires a current cutscene. Stop without Reset keeps the played flag set, so a later
        // Resume continues the objects instead of replaying them.
        _currentCutscene.Stop();
		
		CutsceneEvent evt = ScriptableObject.CreateInstance<CutsceneEvent>();
		evt.Init( CutsceneEventType.CutscenePaused );
		evt.SetSource( this );
        evt.SetObject(_currentCutscene.gameObject.name);
		NotifyListeners( evt, true );
		
        _cutscenesToPlay.Push( _currentCutscene );
        _currentCutscene = null;
    }

    public void StopCurrentCutscene()
    {
        if (_currentCutscene != null)
        {
            // Reset clears the played flag, so if this cutscene is resumed later it starts over
            // with Play.
            _currentCutscene.Reset();
            _currentCutscene.Stop();
		
		    CutsceneEvent evt = ScriptableObject.CreateInstance<CutsceneEvent>();
		    // Sends finished if every scripted object reports done, and stopped if the cutscene
		    // was cut short.
		    if ( this.IsCurrentCutsceneFinished() )
			{
				evt.Init( CutsceneEventType.CutsceneFinished );
			}
			else
			{
				evt.Init( CutsceneEventType.CutsceneStopped );
			}

		    evt.SetSource( this );
            evt.SetObject(_currentCutscene.gameObject.name);
		    NotifyListeners( evt, true );
            _currentCutscene = null;
        }
    }

    //---------------------------------------------

	public bool IsCutsceneFinished( string cutsceneName )
	{
		// Unknown names return true, the same result as a completed cutscene.
		if ( ! _cutscenes.ContainsKey( cutsceneName ) )
		{
			return true;
		}
		
		return _cutscenes[cutsceneName].IsCutsceneFinished();
	}
	
    public bool IsFinishedPlaying()
    {
		if ( _currentCutscene == null)
		{
			return true;
		}
        // Counts as finished only when the current cutscene is done and nothing waits on the
        // stack.
        return ( _currentCutscene.IsCutsceneFinished() &&
                 ( _cutscenesToPlay.Count <= 0 ));
    }

    private bool IsCurrentCutsceneFinished()
    {
		if ( _currentCutscene == null)
		{
			return true;
		}
        return _currentCutscene.IsCutsceneFinished();
    }

	public List<Cutscene> GetCutscenes()
	{
		// Returns a new list, so callers can change it without affecting the dictionary. Order
		// follows the dictionary's enumeration.
		return new List<Cutscene>(_cutscenes.Values);
	}
	
    //---------------------------------------------

    public Camera GetCutsceneCamera()
    {
        if ( _currentCutscene == null)
        {
            return null;
        }
        return _currentCutscene.GetCutsceneCamera();
    }
}
