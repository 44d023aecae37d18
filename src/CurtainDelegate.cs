/// <summary>
/// Parameterless callback; EngageEnemy hands one to CloseCurtains so that startFight runs through
/// it.
/// </summary>
public delegate void CurtainDelegate();
