/*
 * Boss variant of the enemy panel. It instantiates its own prefab, UI/EnemyBossPanel, and
 * otherwise builds the same health, avatar, level and name display through SetupUI.
 */
using UnityEngine;

[AddComponentMenu("UI/Enemy Boss Panel")]
public class EnemyBossPanel : EnemyPanel
{
	public EnemyBossPanel ()
	{
	}
	
	public new static EnemyBossPanel CreateInstance()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/EnemyBossPanel", typeof(GameObject)));
		EnemyBossPanel instance = obj.GetComponent<EnemyBossPanel>();
		instance.Initialize();

		return instance;
	}
	
	public override void SetupEnemy(CharacterCombatController enemy, float yOffset)
	{
		SetupUI(enemy, yOffset);
	}
}
