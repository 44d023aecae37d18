/*
 * Swarm version of the enemy panel that adds a wave counter beside the avatar and turns the health
 * bar into a progression bar. SetupEnemy builds the wave elements before calling SetupUI. This
 * order matters because SetupUI ends by calling the overridden UpdateCharacter, which writes to
 * _waveText and reads _swarmEnemy. SetupEnemy then swaps the bar textures, moves the shared
 * elements and reruns the mask setup.
 */
using UnityEngine;

[AddComponentMenu("UI/Enemy Swarm Panel")]
public class EnemySwarmPanel : EnemyPanel
{
	private SwarmCombatController _swarmEnemy;
	protected UI3DIcon _waveBackground;
	protected UITextElement _waveText;
	
 	public EnemySwarmPanel ()
	{
	}
	
	public new static EnemySwarmPanel CreateInstance()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/EnemySwarmPanel", typeof(GameObject)));
		EnemySwarmPanel instance = obj.GetComponent<EnemySwarmPanel>();
		instance.Initialize();

		return instance;
	}

	public override void SetupEnemy(CharacterCombatController enemy, float yOffset)
	{
		// The enemy must be a SwarmCombatController; EnemyPanelList creates this panel only for
		// the Swarm type.
		_swarmEnemy = (SwarmCombatController) enemy;
		
		_waveBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Enemy/EnemyIcon_bkg");
		_waveText = UITextElement.CreateText("" + _swarmEnemy.GetNumberWaves(), "GRF", 80, -1);
		_waveText.SetColor(Color.black);
		
		_waveBackground.transform.parent = gameObject.transform;
		_waveText.transform.parent = gameObject.transform;
		
		_waveBackground.SetRelativeScreenPosition(new Vector2(.71f, .925f + yOffset), 1);
		_waveText.SetRelativeScreenPosition(new Vector2(.71f, .91f + yOffset), .5f);
		
		_waveBackground.SetPixelDimensions(128, 128);
		
		SetupUI(_swarmEnemy, yOffset);
		
		_healthBackground.SetTexture("UITextures/HUD/Enemy/EnemyProgression_bg");
		_healthTexture.SetTexture("UITextures/HUD/Enemy/EnemyProgression_bar");
		
		_healthBackground.SetRelativeScreenPosition(new Vector2(.83f, .925f + yOffset), 1);
		_healthTexture.SetRelativeScreenPosition(new Vector2(.83f, .925f + yOffset), 1);
		_levelBackground.SetRelativeScreenPosition(new Vector2(.9f, .855f + yOffset), 1);
		
		_levelText.SetRelativeScreenPosition(new Vector2(.899f, .848f + yOffset), .5f);
		_enemyName.SetRelativeScreenPosition(new Vector2(.875f, .855f + yOffset), 1);
		
		_healthTexture._unmask = true;
		_healthTexture._reverseMask = true;
		_healthTexture._minSize = -.9f;
		_healthTexture._maxSize = -.1f;
		_healthTexture.Setup();
	}
	
	protected override void UpdateCharacter(CharacterData character)
	{
		// Health 40 fills the bar to (100 - 40) / 100 = .6. With 5 waves and current wave 2, the
		// counter shows 3.
		_healthTexture.SetCurrentSize((100.0f - character.GetHealth()) / 100.0f);
		_waveText.SetText("" + (_swarmEnemy.GetNumberWaves() - _swarmEnemy.GetCurrentWave()));
	}
}
