/*
 * Lists puzzle key items, with None as 0 and the keys numbered 1 to 4.
 */
using UnityEngine;

public enum PuzzleItemType
{
    None = 0,
    RedKey,
    BlueKey,
    YellowKey,
    GreenKey
}
