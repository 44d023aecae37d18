/*
 * Keeps a living NPC looping its idle animation, cross-fading into it whenever it is not already
 * playing. Once health is zero or below, it does nothing.
 */
using UnityEngine;

public class IdleBehavior : IMazeBehavior
{
    private GameObject gameObj;

    public override void DoBehavior()
    {
        // we are dead, stop attacking
        if (gameObject.GetComponent<CharacterData>().GetHealth() <= 0)
        {
            return;
        }
        
        if(!gameObject.GetComponentInChildren<Animation>().IsPlaying("idle")) {

            gameObject.GetComponentInChildren<Animation>().CrossFade("idle");
        }
    }
}
