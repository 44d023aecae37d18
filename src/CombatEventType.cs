/// <summary>
/// Kinds of combat event, grouped by blank lines into combat lifecycle and participants, player
/// attack timing, hotspot outcomes, gestures, gyro flicks, boss hits and defensive results.
/// </summary>
public enum CombatEventType {
	CombatStarted,
	CombatUpdate,
	CombatFinishing,
	CombatEnded,
	CombatReset,
	PlayerAdded,
	EnemyAdded,
	PlayerRemoved,
	EnemyRemoved,
	CombatInfoUpdated,
	
	PlayerAttackTimerUpdated,
	PlayerAttackInitiated,
	
	HotspotDeleted,
	HotspotMissed,
	HitHotspot,
	AllSpotsHit,
	ReactionTimeExpired,
	NoHotspotsLeft,
	TookDamage,
	
	GestureStarted,
	GesturePerformed,
	GestureStopped,
	GestureEnded,
	GestureCompleted,
	
	GyroFlicked,
	
	BossTargetHit,
	
	NonPerfectVictory,
	RedHotSpotHit,
	Dodged,
	Shielded
}
