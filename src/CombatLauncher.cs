/*
 * Moves the game from the maze into a fight and back. LaunchCombat records the player's gold and
 * health, hides the maze camera, HUD and enemy collider, then resets CombatSystem, picks its
 * mechanic from the enemy, loads both combatants and starts the fight in the enemy's corridor. The
 * launcher registers as a persistent listener, so HandleCombatEvent gets the result and shows
 * either a death screen or a battle summary. LoadCombat has to run first to find the camera and
 * HUD; without it both stay null and their steps are skipped.
 */
using UnityEngine;

public class CombatLauncher : MonoBehaviour, ICombatHandler 
{	
	private CombatSystem _combatSystem;
	private GameObject mazeCamera;
	private GameObject mazeHUD;
	private GameObject _enemy;
	
	//The combat window that keeps track of enemy and their health
	private EnemyPanelList enemyPanel;
	
	//Data for beginning of battle.
	private int _startGold;
	/// <summary>
	/// Gold and health at launch; the win path measures gold earned and the heavy-damage check
	/// against them.
	/// </summary>
	private int _startHealth;
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{						
	}
	
	public void LaunchCombat(GameObject enemy)
	{
		_startGold = GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold);
		_startHealth = (int)GameManager.GetCurrentPlayer().GetHealth();
		
		_enemy = enemy;
		
		// turn off the maze camera if it exists
		if(mazeCamera != null)
		{
			mazeCamera.camera.enabled = false;
			mazeCamera.GetComponent<AudioListener>().enabled = false;
		}
		
		//Temporarily turn off the Maze HUD
		if(mazeHUD != null)
		{
			mazeHUD.SetActiveRecursively(false);
			// Deactivates every child of the HUD, then turns only the root object back on.
			mazeHUD.active = true;
		}
		
		//Stop enemy from colliding with the player
		if(enemy.collider != null)
		{
			enemy.collider.enabled = false;
		}
		
		_combatSystem = CombatSystem.GetInstance();
		// ResetCombat clears the mechanic and creates a new enemy list, so it has to come before
		// SetCombatType and the Load calls, which depend on both.
		_combatSystem.ResetCombat();
		enemyPanel = EnemyPanelList.CreateEnemyPanelList();
		// Registered before the Load calls, so the panel is already listening when PlayerAdded and
		// EnemyAdded are sent.
		_combatSystem.AddListenerPersistent(enemyPanel);
		
		PlayerData playerData = GameManager.GetCurrentPlayer();
		CharacterCombatController characterCombatController = enemy.GetComponent<CharacterCombatController>();
		

		_combatSystem.SetCombatType(characterCombatController._characterType);
		_combatSystem.LoadPlayer(playerData.gameObject.GetComponent<PlayerCombatController>());
		_combatSystem.LoadEnemy(characterCombatController);
		_combatSystem.AddListenerPersistent(this); // always want to observe the fight
		_combatSystem.StartCombat(characterCombatController._fightCorridor);
	}
	
	public void EndCombat()
	{
		// reset the MazeCamera
		if(mazeCamera != null)
		{
			// Enemy cleanup and the maze reset run only when LoadCombat found a maze camera.
			foreach(var combatController in _combatSystem.GetEnemies())
				combatController.GetComponent<EngageEnemy>().killEnemy();
			
			mazeCamera.camera.enabled = true;
			mazeCamera.GetComponent<AudioListener>().enabled = true;
			
			GameStateManager.GetInstance().ResetForMaze();
		}
		
		// turn off the CombatSystem
		Destroy(_combatSystem.gameObject);
		// Destroying the system object also destroys its children, such as the corridor, mechanic
		// and event pool; once Unity completes the destroy, the static instance compares equal to
		// null and the next GetInstance builds a new one.
		_combatSystem = null;
		
		// The loss path in HandleCombatEvent may already have destroyed the panel and cleared this
		// field.
		if(enemyPanel != null)
			Destroy(enemyPanel.gameObject);
		enemyPanel = null;
	}
	
	public void LoadCombat()
	{
		//Get the Maze Camera
        mazeCamera = GameObject.FindGameObjectWithTag("MainCamera");
		
		//Get the Maze HUD
		mazeHUD = GameObject.Find("HUD");
	}
	
	public bool HandleCombatEvent(GameCombatEvent e)
	{
		switch(e.GetEventType())
		{
			case CombatEventType.CombatEnded:
			{
				bool playerWon = (bool)e.GetObject();
				UnlockableItem weapon = 
					ItemStoreDataBase.getInstance().getItem(GameManager.GetCurrentPlayer().GetEquippedItem(MountLocation.Weapons).GetComponent<UnlockableItem>().name);
				if(!playerWon)
				{	
					Destroy(enemyPanel.gameObject);
					enemyPanel = null;
					ResourcePanel.GetInstance().Show();
					StatsTracker.GetInstance().characterDied();
					ReportingManager.GetInstance().SendPlayerCombatStatsMessage(weapon.name, false);
					
					DeathScreen.CreateDeathScreen(1000,1,1);
					PlayHavenManager.instance.ContentRequest("combatdeath");
					
					GameStateManager.GetInstance().CloseCurtains(null);
				}
				else
				{
					GameStateManager.GetInstance().CloseCurtains(null);
					CharacterCombatController c = _enemy.GetComponent<CharacterCombatController>();
					// Gold earned is current gold minus gold at launch; the last argument is true
					// when the player took no damage.
					BattleSummaryPanel.CreateBattleSummary(c.GetCharacterData()._characterName,
						GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) - _startGold,
						calculateXPreward(),
						!GameManager.GetCurrentPlayer().GetComponent<PlayerCombatController>()._tookDamage);
					GameManager.GetCurrentPlayer().AddExperiencePoints(
						calculateXPreward(), true);
					
					StatsTracker.GetInstance().combatWon();
					ReportingManager.GetInstance().SendPlayerCombatStatsMessage(weapon.name, true);
					
					// Fires when health ends at or below a quarter of the launch health: with 100
					// at launch the threshold is 100 - 75 = 25.
					if(GameManager.GetCurrentPlayer().GetHealth() <= _startHealth - (_startHealth*.75))
					{
						PlayHavenManager.instance.ContentRequest("tookhighdamage");
					}
					
					MazeSystem.GetInstance().monstersKilled++;
				}
				
				return true;
			}
			case CombatEventType.CombatFinishing:
			{
				ResourcePanel.GetInstance().Show();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Compares the difference in level between the user and the monster to compute the experience reward.
	/// </summary>
	/// <returns>
	/// The xpreward.
	/// </returns>
	private int calculateXPreward()
	{
		int eLevel = _enemy.GetComponent<CharacterData>().GetLevel();
		int eXP = _enemy.GetComponent<CharacterData>()._baseXP;
		int pLevel = GameManager.GetCurrentPlayer().GetComponent<CharacterData>().GetLevel();
		// (eXP*eLevel)/5 is integer division, truncated before the float scale is applied. The
		// scale is 1 when the levels match, because both bases are then equal. Example: eXP 10,
		// eLevel 5, pLevel 5 gives 10 * 1 + 1 = 11; with pLevel 10 the scale is 20^2.5 / 25^2.5 ≈
		// 0.572, which gives 6.
		return (int)((eXP*eLevel)/5 * (Mathf.Pow(((float)(2*eLevel) + 10f), 2.5f) / Mathf.Pow(pLevel + eLevel + 10f, 2.5f)) + 1);
	}
	
	public void Init()
	{
	}
}
