/*
 * Single combat HUD that stacks one EnemyPanel per enemy and shows the player's rage meter and
 * multiplier. PlayerAdded subscribes to the player's CharacterData and reveals the rage display.
 * EnemyAdded picks a panel type from the enemy's combat type and places it .2 lower than the
 * previous one. CombatFinishing destroys the panels and hides the rage display. RageChanged
 * character events set the meter fill and the multiplier texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPanelList : MonoBehaviour, ICharacterHandler, ICombatHandler
{
	private static EnemyPanelList _instance;
	
	/// <summary>
	/// Starts at .01 in Awake and falls by .2 for each enemy added. The first panel's avatar sits
	/// at y .935 and the second at .735.
	/// </summary>
	private float currentYOffset;
	private List<EnemyPanel> _panels;
	
	private UI3DIcon _rageMeterBg;
	private MaskedTexture _rageMeter;
	private int _currentLevel;
	private UI3DIcon _rageMultiplier;
	
	private CharacterData _playerData;
	
 	public EnemyPanelList()
	{
	}
	
	public void OnDestroy()
	{
		if(_playerData != null)
		{
			_playerData.RemoveListener(this);
		}
		
		ShutdownAllPanels();
	}
	
	/// <summary>
	/// An existing instance in the scene is reused before the prefab is instantiated, and the
	/// result is cached in _instance.
	/// </summary>
	public static EnemyPanelList CreateEnemyPanelList()
	{
		if(_instance == null)
		{
			_instance = (EnemyPanelList) GameObject.FindObjectOfType(typeof(EnemyPanelList));
			if(_instance == null)
			{
				GameObject gameObject = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/EnemyPanelList", typeof(GameObject)));
				_instance = gameObject.GetComponent<EnemyPanelList>();
			}
		}
		
		return _instance;
	}
	
	/// <summary>
	/// Builds the rage elements hidden; they appear only on PlayerAdded.
	/// </summary>
	private void Awake()
	{
		currentYOffset = .01f;
		
		_panels = new List<EnemyPanel>();
		
		_rageMultiplier = UI3DIcon.Create3DIcon("UITextures/HUD/Player/Rage_x1");
		_rageMeterBg = UI3DIcon.Create3DIcon("UITextures/HUD/Player/RageMeter_bg");
		_rageMeter = MaskedTexture.CreateMaskedTexture("UITextures/HUD/Player/RageMeter_bar");
		_rageMultiplier.transform.parent = gameObject.transform;
		_rageMeterBg.transform.parent = gameObject.transform;
		_rageMeter.transform.parent = gameObject.transform;
		
		_rageMultiplier.SetRelativeScreenPosition(new Vector2(.07f, .75f), .25f);
		_rageMeterBg.SetRelativeScreenPosition(new Vector2(.07f, .75f), .5f);
		_rageMeter.SetRelativeScreenPosition(new Vector2(.07f, .75f), .5f);
		
		// The meter fills vertically, within the -.75 to -.25 mask range.
		_rageMeter._unmask = true;
		_rageMeter._isVertical = true;
		_rageMeter._minSize = -.75f;
		_rageMeter._maxSize = -.25f;
		_rageMeter.Setup();
		
		_rageMultiplier.SetPixelDimensions(64, 64);
		_rageMeterBg.SetPixelDimensions(256, 256);
		_rageMeter.SetPixelDimensions(256, 256);
		
		_rageMultiplier.Hide();
		_rageMeter.Hide();
		_rageMeterBg.Hide();
	}
	
	private void Update()
	{
	}
	
	public void Init()
	{	
		
	}
	
	/// <summary>
	/// Levels 1 or below use the x1 texture, levels 2 to 4 use their own textures, and anything
	/// above 4 uses x5. The texture is loaded again on every change.
	/// </summary>
	private void UpdateCurrentLevel()
	{
		if(_currentLevel <= 1)
		{
			_rageMultiplier.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/HUD/Player/Rage_x1", typeof(Texture)));
		}
		else if(_currentLevel <= 2)
		{
			_rageMultiplier.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/HUD/Player/Rage_x2", typeof(Texture)));
		}
		else if(_currentLevel <= 3)
		{
			_rageMultiplier.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/HUD/Player/Rage_x3", typeof(Texture)));
		}
		else if(_currentLevel <= 4)
		{
			_rageMultiplier.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/HUD/Player/Rage_x4", typeof(Texture)));
		}
		else
		{
			_rageMultiplier.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/HUD/Player/Rage_x5", typeof(Texture)));
		}
	}

	public bool HandleCharacterEvent(CharacterEvent e)
	{	
		switch (e.GetEventType()) 
		{
			case CharacterEventType.RageChanged:
				// With GetMaxSprees returning 5, level 3 gives (3 - 1) / 4 = .5. Only the top end
				// is clamped, so level 0 gives -.25.
				_currentLevel = (int)e.GetObject();	
				float percent = ((float)_currentLevel - 1) / (float)(CombatSystem.GetMaxSprees() - 1);
				if(percent > 1f)
				{
					percent = 1f;
				}
				_rageMeter.SetCurrentSize(percent);
				UpdateCurrentLevel();
				return true;
		}
		
		return false;
	}

	public bool HandleCombatEvent(GameCombatEvent e)
	{
		switch (e.GetEventType()) 
		{
			case CombatEventType.PlayerAdded:
				BaseCharacterController player = (BaseCharacterController) e.GetObject();	
				_playerData = player.GetCharacterData();
				if(_playerData != null)
				{
					// This subscription is what routes RageChanged to HandleCharacterEvent.
					// OnDestroy removes it.
					_playerData.AddListenerImmediate(this);
				}
				_rageMultiplier.Show();
				_rageMeter.Show();
				_rageMeterBg.Show();
				// This case breaks and returns false, unlike the other handled cases.
				break;
				
			case CombatEventType.EnemyAdded:
				CharacterCombatController enemy = (CharacterCombatController) e.GetObject();
				EnemyPanel enemyPanel = null;
				
				// Individual and Tutorial enemies get a plain panel, MulticomponentIndividual gets
				// the boss panel, and Swarm gets the swarm panel.
				if(enemy._characterType == CombatType.Individual || enemy._characterType == CombatType.Tutorial)
				{
					enemyPanel = EnemyPanel.CreateInstance();
				}
				else if(enemy._characterType == CombatType.MulticomponentIndividual)
				{
					enemyPanel = EnemyBossPanel.CreateInstance();
				}
				else if(enemy._characterType == CombatType.Swarm)
				{
					enemyPanel = EnemySwarmPanel.CreateInstance();
				}
				
				enemyPanel.SetupEnemy(enemy, currentYOffset);
				enemyPanel.Show();
				_panels.Add(enemyPanel);
				
				currentYOffset -= .2f;
				
				return true;
				
			case CombatEventType.CombatFinishing:
				ShutdownAllPanels();
				_rageMultiplier.Hide();
				_rageMeter.Hide();
				_rageMeterBg.Hide();
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Null checks skip panels already destroyed elsewhere, since Unity objects compare equal to
	/// null once destroyed.
	/// </summary>
	public void ShutdownAllPanels()
	{
		foreach(EnemyPanel panel in _panels)
		{	
			if(panel != null)
			{
				GameObject.Destroy(panel.gameObject);
			}
		}
		
		_panels.Clear();
	}
}
