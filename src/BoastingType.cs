/// <summary>
/// Challenge kinds a boasting can track, from kill counts and avoiding damage to finding secrets
/// and collectibles or finishing mazes in time.
/// </summary>
public enum BoastingType {
	EnemiesKilled,
	TakeNoDamage,
	FindSecretAreas,
	FleeAll,
	DontDie,
	DontEngageEnemy,
	GetHitByHazard,
	DontGetHitByHazard,
	DeactivateHazards,
	OpenDoors,
	FindAllCollectibles,
	SwitchSwitches,
	FinishMazeInTime,
	AntiTeleporter,
	PerfectVictories,
	NonBarrelBreaker,
	HealthPotionLess,
	AvoidPrecipices,
	DontGetHitByFire,
	DontTakeDamageFromFireworks
}
