using System.Collections.Generic;

public class MazeLeaderboardID
{
}
