/*
 * Holds per-ability settings: an animation name and two boolean flags.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Ability")]
public class Ability : MonoBehaviour {
	public string _animationToPlay = null;
	public bool _mustShield = false;
	public bool _mustDodge = false;
}
