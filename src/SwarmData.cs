/*
 * Swarm data adds a wave counter to the character data. InitializeCharacter resets the counter to
 * 0 before the base initialization, and AdvanceWave increments it.
 */
using UnityEngine;

[AddComponentMenu("Combat/Characters/Swarm (only data)")]
public class SwarmData : CharacterData
{
	public override void InitializeCharacter()
	{
		_currentWave = 0;		
		base.InitializeCharacter();
	}
	
	public int GetCurrentWave()
	{
		return _currentWave;
	}
	
	public void AdvanceWave()
	{
		++_currentWave;
		CharacterEvent e = ScriptableObject.CreateInstance<CharacterEvent>();
		e.Init(CharacterEventType.SwarmWaveChanged);
		e.SetSource(this);
		e.SetObject(_currentWave);
		// Listeners receive a SwarmWaveChanged event carrying the new wave number, which starts at
		// 1 after the first advance.
		NotifyListeners(e, true);
	}
	
	public SwarmCharacterController _enemyType;
	public SwarmCharacterController _criticalEnemyType;
	public int _numEnemies;
	public int _numWaves;
	private int _currentWave;
}
