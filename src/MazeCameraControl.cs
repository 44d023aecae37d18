using UnityEngine;

public class MazeCameraControl : MonoBehaviour
{
}
