/*
 * Base component for NPC behaviors: a one-time setup hook, then a per-frame hook.
 */
using UnityEngine;

public abstract class IMazeBehavior : MonoBehaviour
{
    public virtual void InitilizeBehavior(MazeBehaviorController mbc) {
    }

    public virtual void DoBehavior() {
         
    }
}
