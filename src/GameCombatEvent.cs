/*
 * A pooled GameEvent that adds a combat event type, set through Init.
 */
using UnityEngine;

public class GameCombatEvent : GameEvent
{
	private CombatEventType eventType;
	public GameCombatEvent()
	{
		
	}
	
	public void Init(CombatEventType eType)
	{
		eventType = eType;
	}
	
	public CombatEventType GetEventType()
	{
		return eventType;
	}
}
