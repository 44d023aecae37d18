/*
 * Abstract base for swarm movement. StartMove enables the component and sets the delay. MoveUpdate
 * counts the delay down and tells the controller to move when it runs out, then calls DoMove on
 * each update until the object reaches the target depth. FinishMove hands control to the attack
 * component: it marks the controller ready and starts the attack.
 */
using UnityEngine;

[RequireComponent( typeof( SwarmCharacterController )) ]
[RequireComponent( typeof( ISwarmAttack )) ]
public abstract class ISwarmMove : MonoBehaviour
{
    protected Vector3 _targetPosition;

    public float _moveDelay;
    private float _currentDelay;

    public void SetTargetPosition(Vector3 target)
    {
        _targetPosition = target;
    }

    public void StartMove()
    {
        enabled = true;

        DoStartMove();

        _currentDelay = _moveDelay;
    }

    protected virtual void DoStartMove()
    {

    }

    public void MoveUpdate()
    {
        if (_currentDelay > 0.0f)
        {
            _currentDelay -= Time.deltaTime;
            // The controller's move fires once, on the update where the delay crosses zero; DoMove
            // begins on the next update.
            if (_currentDelay <= 0.0f)
            {
                SwarmCharacterController control = gameObject.GetComponent<SwarmCharacterController>();
                control.DoMove();
            }
            return;
        }

        DoMove();
        // Only z is checked, so the move finishes once depth reaches the target whatever x and y
        // are.
        if (gameObject.transform.position.z >= _targetPosition.z)
        {
            FinishMove();
        }
    }

    protected virtual void DoMove()
    {

    }

    public void FinishMove()
    {
        SwarmCharacterController control = gameObject.GetComponent<SwarmCharacterController>();
        control.SetIsReadyToAttack(true);

        ISwarmAttack attack = gameObject.GetComponent<ISwarmAttack>();
        // StartAttack also enables the attack component itself.
        attack.enabled = true;
        enabled = false;

        attack.StartAttack();
    }
}
