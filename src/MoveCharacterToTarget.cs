using UnityEngine;

[RequireComponent(typeof(CharacterCombatController))]
public class MoveCharacterToTarget : MonoBehaviour
{
    private Transform _target;
    private bool _isDone;
    
    // Use this for initialization
    public void SetTarget(Transform target) {
        // Must be called before the first Update, since Update reads the target without a null
        // check.
        _target = target;
        _isDone = false;
    }
    
    // Update is called once per frame
    void Update () {
        // Do nothing if done
        if (_isDone)
            return;
        
        // Set position to target
        Vector3 pos = Vector3.Lerp(gameObject.transform.position, _target.position, Time.deltaTime * 3.0f);
        gameObject.transform.position = pos;
        
        // If close enough, finish
        if (Vector3.Distance(gameObject.transform.position, _target.position) < 0.1f)
            _isDone = true;
    }
    
    public bool IsDone() {
        return _isDone;
    }
}
