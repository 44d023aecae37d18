/*
 * ScriptableObject of public display fields for a character; it holds data only.
 */
using UnityEngine;

public class GUICharacter : ScriptableObject
{
    public int level;

    public float experiencePoints;
    public float healthLevel;
    public float combatLevel;

    public string characterName;

    public Texture characterIcon;

    public int potions;
}
