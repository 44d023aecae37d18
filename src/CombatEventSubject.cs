/*
 * Delivers each event to an ICombatHandler by casting it to GameCombatEvent and calling
 * HandleCombatEvent.
 */
using UnityEngine;

public class CombatEventSubject : EventSubject<ICombatHandler>
{
	public CombatEventSubject()
	{
		
	}
	
	protected override void DoNotify(ICombatHandler observer, GameEvent e)
	{
		GameCombatEvent gameCombatEvent = (GameCombatEvent)e;
		observer.HandleCombatEvent(gameCombatEvent);
	}	
}
