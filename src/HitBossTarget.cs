/*
 * Strips a named attack from a boss defender by removing it from every per-level attack list and
 * from its active abilities. It then sends a BossTargetHit event with the attacker as source and
 * the boss as target.
 */
using UnityEngine;

[AddComponentMenu("Combat/Abilities/Actions/Boss Target Hitter")]
public class HitBossTarget : CombatAction
{
	public string _abilityToRemove;

	public HitBossTarget()
	{}
	
	public override void PerformAction()
	{
		if(_attacker == null || _defender == null)
		{
			return;
		}
		// The defender's data must be BossData or this cast throws.
		BossData bd = (BossData)_defender.GetCharacterData();
		
		// Remove the ability from the boss
		foreach(AttackList lvlatks in bd._attacksPerLevel)
		{
			// List.Remove drops only the first match, so a name listed twice in one level keeps
			// one entry there.
			if(lvlatks._attacks.Contains(_abilityToRemove))
			{
				lvlatks._attacks.Remove(_abilityToRemove);	
			}
		}
		
		bd.RemoveActiveAbility(_abilityToRemove);
		
		// Create the boss target hit event
		GameCombatEvent e = CombatSystem.GetInstance().GetNextCombatEvent();
		e.Init(CombatEventType.BossTargetHit);
		e.SetSource(_attacker);
		e.SetTarget(_defender);
		
		NotifyListeners(e, true);
	}
}
