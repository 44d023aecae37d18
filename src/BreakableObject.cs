using UnityEngine;

public class BreakableObject : MonoBehaviour
{
}
