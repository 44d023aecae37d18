/*
 * Empty marker component; paths anchor to it, and landmarks derive from it.
 */
using UnityEngine;

[AddComponentMenu ("Region Map/Path Endpoint")]
public class PathEndpoint : MonoBehaviour 
{
}
