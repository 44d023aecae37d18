using UnityEngine;

public class MazeCompletionInfo : ScriptableObject
{
}
