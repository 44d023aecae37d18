// The game's maze result packet: what one finished maze run hands back to its MazeInfo.
using UnityEngine;

/// <summary>
/// Filled by the maze summary when a maze ends and passed to GameStateManager.FinishMaze, which
/// stores it in the current MazeInfo through SetMazeInfo.
/// </summary>
public class MazeCompletionInfo : ScriptableObject
{
	/// <summary>
	/// True when the maze was beaten in this run.
	/// </summary>
	public bool _beenPlayed = false;
	
	/// <summary>
	/// Non-farmable items found in this run; MazeInfo adds them to its running total.
	/// </summary>
	public int _nonFarmablesFounds = 0;
	
	/// <summary>
	/// True when the platinum star was earned in this run.
	/// </summary>
	public bool _platinumAcquired = false;
}
