using UnityEngine;

public class MazeRoomViewer : MonoBehaviour
{
}
