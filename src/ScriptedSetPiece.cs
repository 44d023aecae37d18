/*
 * A cutscene element that, once played and after _timeDelay seconds of game time, spawns an
 * optional particle prefab at an offset from itself. It then either plays the named animation or
 * hides its mesh. Load finds an Animation component on this object or a child, Play records the
 * trigger time, and DoNextUpdate checks the delay and marks the element done.
 */
using UnityEngine;


[AddComponentMenu("Cutscenes/Scripted Set Piece")]
public class ScriptedSetPiece : ScriptedObject
{
	public string _animationToPlay = null;	// Animation to play.

	public Vector3 _particlePositionOffset;
	public float _timeDelay = 0.0f;
  public GameObject _particleEffectToCreate = null;

  bool _isTriggered = false;
  bool _isDone = false;

  float _triggerTime = 0.0f;
	
  Animation _animator = null;
	
	public override void Init()
	{
	}

	public override void DoNextUpdate(float deltaTime)
	{
		// Uses Time.time rather than deltaTime: with Play at 10 s and _timeDelay 2, it fires on
		// the first update at or after 12 s.
		if(_isTriggered && Time.time >= _triggerTime + _timeDelay)
		{
      //Play particles.
			if( _particleEffectToCreate != null )
			{
				GameObject.Instantiate(_particleEffectToCreate, this.transform.position + _particlePositionOffset, Quaternion.identity);
			}

			if(_animator)
			{
				_animator.Play(_animationToPlay);
			}
			else
			{
				// Without an Animation component, the renderer on this object, or else one found
				// among its children, is turned off.
				MeshRenderer mesh = GetComponent<MeshRenderer>();
				if(mesh == null)
				{
					mesh = GetComponentInChildren<MeshRenderer>();
				}
				mesh.enabled = false;
			}

			_isDone = true;
    }
  }

  public override bool IsDone()
  {
    return _isDone;
  }
  
  public override void Load()
  {
    _animator = GetComponent<Animation>();
    if (_animator == null)
    {
      _animator = GetComponentInChildren<Animation>();
    }
  }
  
  public override void Play()
  {
    _isTriggered = true;
    _triggerTime = Time.time;
  }

  public override void Resume()
  {

  }
  
  public override void Stop()
  {
  }
}
