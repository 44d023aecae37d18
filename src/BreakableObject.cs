// The game's breakable maze object: marks a prop the player can smash (barrels, crates, pots).
using UnityEngine;

/// <summary>
/// Marks a breakable prop of a maze room. MazeRoom.GetBreakables lists the room's breakables
/// so the debug tools (TweakerPanel) can switch them off and on as a group; the breaking itself
/// is done by the prop's interactable (ExplodingPot, BreakableDoor) through MazeController.
/// </summary>
[AddComponentMenu("Maze/Breakable Object")]
public class BreakableObject : MonoBehaviour
{
}
