/*
 * Holds a single inspector-editable string, _abilToRemove, on its GameObject.
 */
using UnityEngine;

[AddComponentMenu("Combat/Boss Target")]
public class BossTarget : MonoBehaviour 
{
	public string _abilToRemove;
}
