/*
 * Eases the object's Euler angles toward a desired rotation each frame by a rate-scaled fraction.
 * Once the angles are within 1 of the target, it removes this component, not the object.
 */
using UnityEngine;

[AddComponentMenu("General/Effects/Rotate To Up")]
public class RotateToFaceDirection : MonoBehaviour
{
    public float _rotateRate;
    public Vector3 _desiredRotation;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        gameObject.transform.eulerAngles = Vector3.Slerp(gameObject.transform.eulerAngles, _desiredRotation, Time.deltaTime * _rotateRate);
        if (Vector3.Distance(gameObject.transform.eulerAngles, _desiredRotation) <= 1.0f)
            Destroy(this);
    }
}
