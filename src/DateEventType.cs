/// <summary>
/// Calendar event kinds: None, logged milestones such as levels and totals, and special days such
/// as sales and double rewards; an active SleepyEnemyDay makes EngageEnemy always surprise.
/// </summary>
public enum DateEventType {
	None,
	DateLog,
	PlayerLevelChanged,
	LandmarkCompleted,
	BossBeatForRegion,
	TotalGoldEarned,
	TotalXPEarned,
	FutureDoubleXPDay,
	FutureDoubleGoldDay,
	FutureDoubleFriendsDay,
	FutureInviteBonusDay,
	FindersKeepersDay,
	AllItemsSaleDay,
	UpgradeSaleDay,
	CategorySaleDay,
	SleepyEnemyDay,
	ConsumableSaleDay,
	EnemyBargainedWithFriend,
	ResurrectWithFriend
}
