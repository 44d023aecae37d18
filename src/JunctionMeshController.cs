/*
 * Runs in edit mode as well, and every frame pins the object to its parent's origin.
 */
using UnityEngine;

[AddComponentMenu("Region Map/Editor/Junction Mesh Controller")]
[ExecuteInEditMode]
public class JunctionMeshController : MonoBehaviour
{
    public JunctionMeshController()
    {
    }
    void Start()
    {
    }

    void Update()
    {
        gameObject.transform.localPosition = Vector3.zero;
    }


}
