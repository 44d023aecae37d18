/*
 * Adds the configured health amount to the current player when the effect runs, and reports false
 * if there is no current player.
 */
using UnityEngine;

[AddComponentMenu("General/Effects/Change Health")]
public class ChangeHealthEffect : Effect
{
    public float _health;

    protected override bool DoEffect()
    {
        PlayerData data = GameManager.GetCurrentPlayer();
        if (data == null)
            return false;

        data.AddHealth(_health);
        return true;
    }
}
