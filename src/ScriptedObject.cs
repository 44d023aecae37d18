/*
 * Base for cutscene elements: no-op hooks for loading, playing, stepping and stopping, with IsDone
 * defaulting to true.
 */
using UnityEngine;

public class ScriptedObject : MonoBehaviour
{
  public virtual void Init() {}
  public virtual void DoNextUpdate(float deltaTime) {}
  
  public virtual bool IsDone()
  {
    return true;
  }

  public virtual void Load() {}
  public virtual void Play() {}
  public virtual void Resume() {}
  public virtual void Stop() {}
}
