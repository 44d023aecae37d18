using UnityEngine;

public class MazeRoomManager : MonoBehaviour
{
}
