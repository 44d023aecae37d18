/*
 * Base for combat mechanics: each hook is a virtual no-op with defaults of CanStart true,
 * IsCombatEngaged false and AttackWithCharacter false, so a subclass overrides only the steps it
 * needs.
 */
using UnityEngine;

public abstract class CombatMechanic : CombatEventSubject
{
    protected CombatMechanic()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void InitializeForCombat()
    {

    }

    public virtual void FinishCombat()
    {

    }

    public virtual void LoadPlayer(PlayerCombatController player)
    {

    }


    public virtual void LoadEnemy(CharacterCombatController enemy)
    {

    }

    public virtual void LoadCorridor(CombatCorridor corridor)
    {
    }


    public virtual void StartCombat()
    {
    }


    public virtual bool CanStart()
    {
        return true;
    }

    public virtual bool IsCombatEngaged()
    {
        return false;
    }

    public virtual void NonCombatUpdate()
    {

    }


    // Update is called once per frame
    public virtual void UpdateCombat()
    {
    }

    public virtual bool AttackWithCharacter(CharacterCombatController character, Ability forcedAttack = null)
    {
        return false;
    }

    /// <summary>
    /// Subclasses use this to tear down an attack in progress. Here it does nothing.
    /// </summary>
    virtual protected void StopCurrentAttack()
    {
    }
}
