using UnityEngine;

[AddComponentMenu("Maze/Items/Puzzle Item")]
public class PuzzleItem : MonoBehaviour
{
    public PuzzleItemType _itemType;
    /// <summary>
    /// How many of this item must be collected.
    /// </summary>
    public int _quantity = 1;   // number of puzzle items to be collected
}
