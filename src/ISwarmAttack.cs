/*
 * Base attack behaviour for a swarm character. StartAttack enables the component, runs the
 * subclass start hook, spawns a flash effect at the character and tells the controller to attack.
 * AttackUpdate counts down the configured delay and then calls the DoAttack hook on every call.
 * StopAttack and FinishAttack only disable the component.
 */
using UnityEngine;

[RequireComponent( typeof( SwarmCharacterController )) ]
public class ISwarmAttack : MonoBehaviour {

    protected Vector3 _targetPosition;

    public float _attackDelay;
    private float _currentDelay;

    public void SetTargetPosition(Vector3 target)
    {
        _targetPosition = target;
        // Target depth is capped at 1.5; for example, a target at z 4 becomes z 1.5.
        if ( _targetPosition.z > 1.5f )
        {
            _targetPosition.z = 1.5f;
        }
    }

    public void StartAttack()
    {
        enabled = true;
         
        DoStartAttack();

        // AttackUpdate counts this down by frame time before it starts calling DoAttack.
        _currentDelay = _attackDelay;

        GameObject effect = (GameObject)GameObject.Instantiate(AssetLoader.Load("Effects/JumpFlash", typeof(GameObject)));
        effect.gameObject.transform.position = transform.position;


        SwarmCharacterController control = gameObject.GetComponent<SwarmCharacterController>();
        control.DoAttack();
    }

    protected virtual void DoStartAttack()
    {

    }

    public void AttackUpdate()
    {
        if (_currentDelay > 0.0f)
        {
            _currentDelay -= Time.deltaTime;
            return;
        }

        DoAttack();
    }

    protected virtual void DoAttack()
    {

    }

    public void StopAttack()
    {
        enabled = false;
    }

    public void FinishAttack()
    {
        StopAttack();
    }
}
