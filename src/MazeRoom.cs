using UnityEngine;

public class MazeRoom : MonoBehaviour
{
}
