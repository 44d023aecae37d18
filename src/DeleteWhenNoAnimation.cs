/*
 * Destroys its game object on the first frame in which the character has no animator or is not
 * playing the named animation. It logs every frame in which the animation is still playing.
 */
using UnityEngine;

[AddComponentMenu("General/Effects/Delete No Animation")]
[RequireComponent(typeof(BaseCharacterController))]
public class DeleteWhenNoAnimation : MonoBehaviour
{
    private BaseCharacterController _character;
    public string _animationToUse;

    private void Start()
    {
        _character = gameObject.GetComponent<BaseCharacterController>();
    }

    private void Update()
    {
        if (_character.GetAnimator() == null || !_character.GetAnimator().IsPlaying(_animationToUse))
            Destroy(gameObject);
        else
            Debug.Log("Still animating " + _animationToUse);
    }
}
