using UnityEngine;

public class MazeController : MazeCharacterSubject
{
}
