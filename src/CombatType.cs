/// <summary>
/// Encounter kinds; EngageEnemy handles Individual and MulticomponentIndividual differently when
/// starting a fight.
/// </summary>
public enum CombatType {
	Individual,
	Swarm,
	MulticomponentIndividual,
	Item,
	Tutorial
}
