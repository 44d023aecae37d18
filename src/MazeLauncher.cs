using UnityEngine;

public class MazeLauncher : MonoBehaviour
{
}
