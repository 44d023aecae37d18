/*
 * Shows one enemy's health bar, avatar, level and name near the top right of the screen. Each
 * panel is moved down by a vertical offset from the caller, so several panels can stack.
 * CreateInstance only instantiates and initializes the prefab; nothing is built until SetupEnemy
 * calls SetupUI. SetupUI creates the elements, draws the current health and subscribes to the
 * enemy's CharacterData. After that, character events redraw the bar and swap the avatar texture,
 * and DoDestroy unsubscribes. Subclasses override SetupEnemy and UpdateCharacter to change the
 * layout and what the bar measures.
 */
using UnityEngine;

[AddComponentMenu("UI/Enemy Panel")]
public class EnemyPanel : UIContainer, ICharacterHandler
{
	protected UI3DIcon _healthBackground;
	protected MaskedTexture _healthTexture;
	protected UI3DIcon _avatarBackground;
	protected UI3DIcon _avatarImage;
	
	protected UI3DIcon _levelBackground;
	protected UITextElement _levelText;
	protected UITextElement _enemyName;
	
	public GUIStyle _levelStyle;	
	public float _newLevelDelay;
	
	private float _currentTime;
	
	private CharacterCombatController _enemy;
	
	public EnemyPanel ()
	{
	}
	
	public static EnemyPanel CreateInstance()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("UI/EnemyPanel", typeof(GameObject)));
		EnemyPanel instance = obj.GetComponent<EnemyPanel>();
		instance.Initialize();

		return instance;
	}
	
	protected override void InitializeElement()
	{
	}
	
	public void Init()
	{
	}
	
	public virtual void SetupEnemy(CharacterCombatController enemy, float yOffset)
	{
		SetupUI (enemy, yOffset); 
	}
	
	/// <summary>
	/// The enemy is stored first because UpdateCharacter and DoDestroy reach it through _enemy.
	/// </summary>
	protected void SetupUI(CharacterCombatController enemy, float yOffset)
	{
		_enemy = enemy;
		
		_healthBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Enemy/EnemyHealth_bg");
		_healthTexture = MaskedTexture.CreateMaskedTexture("UITextures/HUD/Enemy/EnemyHealth_bar");
		_avatarBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Enemy/EnemyIcon_bkg");
		// The avatar starts with the background texture and is then given the character's icon.
		_avatarImage = UI3DIcon.Create3DIcon("UITextures/HUD/Enemy/EnemyIcon_bkg");
		_avatarImage.SetTexture(enemy.GetCharacterData()._characterIcon);
		_levelBackground = UI3DIcon.Create3DIcon("UITextures/HUD/Enemy/EnemyLevel");
		
		_levelText = UITextElement.CreateText("" + enemy.GetCharacterData().GetLevel(), "GRF", 40, -1);
		_enemyName = UITextElement.CreateText(enemy.GetCharacterData()._characterName, "GRF", 50, -1);
		
		_enemyName.SetColor(Color.white);
		_levelText.SetColor(Color.black);
		_enemyName.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Right);
		
		_healthBackground.transform.parent = gameObject.transform;
		_healthTexture.transform.parent = gameObject.transform;
		_avatarBackground.transform.parent = gameObject.transform;
		_avatarImage.transform.parent = gameObject.transform;
		_levelBackground.transform.parent = gameObject.transform;
		
		_levelText.transform.parent = gameObject.transform;
		_enemyName.transform.parent = gameObject.transform;
		
		_avatarBackground.SetRelativeScreenPosition(new Vector2(.95f, .925f + yOffset), 1);
		_avatarImage.SetRelativeScreenPosition(new Vector2(.95f, .925f + yOffset), .5f);
		_healthBackground.SetRelativeScreenPosition(new Vector2(.82f, .95f + yOffset), .5f);
		_healthTexture.SetRelativeScreenPosition(new Vector2(.82f, .95f + yOffset), 1);
		_levelBackground.SetRelativeScreenPosition(new Vector2(.885f, .885f + yOffset), 1);
		
		_levelText.SetRelativeScreenPosition(new Vector2(.884f, .88f + yOffset), .5f);
		_enemyName.SetRelativeScreenPosition(new Vector2(.86f, .88f + yOffset), 1);
		
		// The mask fields are set before Setup is called. EnemySwarmPanel repeats these same
		// values and calls Setup again after swapping textures.
		_healthTexture._unmask = true;
		_healthTexture._reverseMask = true;
		_healthTexture._minSize = -.9f;
		_healthTexture._maxSize = -.1f;
		_healthTexture.Setup();
		
		_healthBackground.SetPixelDimensions(256, 64);
		_healthTexture.SetPixelDimensions(256, 64);
		_avatarBackground.SetPixelDimensions(128, 128);
		_avatarImage.SetPixelDimensions(128, 128);
		_levelBackground.SetPixelDimensions(64, 64);

		// The bar is drawn from the current health before subscribing, so it is correct before any
		// event arrives.
		UpdateCharacter(_enemy.GetCharacterData());
		
		// DoDestroy removes this listener, but only when _enemy was set.
		_enemy.GetCharacterData().AddListener(this);
	}
	
	public override void DoDestroy()
	{
		if(_enemy != null)
		{
			_enemy.GetCharacterData().RemoveListener(this);
		}
		
		base.DoDestroy ();
	}
	
	protected virtual void UpdateCharacter(CharacterData character)
	{
		// The bar is sized by health divided by _maxHealth, the fraction of health left.
		_healthTexture.SetCurrentSize((character.GetHealth() / character._maxHealth));
	}

	protected override void DoShow()
	{
		// Show and Hide can run before SetupEnemy has built anything, for example during
		// Initialize, so the elements are checked first. Only the icons and bar are toggled here;
		// the level and name texts are not.
		if(_healthBackground != null)
		{
			_healthBackground.Show();
			_healthTexture.Show();
			_avatarBackground.Show();
			_avatarImage.Show();
			_levelBackground.Show();
		}
	}
	
	protected override void DoHide()
	{
		if(_healthBackground != null)
		{
			_healthBackground.Hide();
			_healthTexture.Hide();
			_avatarBackground.Hide();
			_avatarImage.Hide();
			_levelBackground.Hide();
		}
	}

	public bool HandleCharacterEvent(CharacterEvent e)
	{
		// Every character event refreshes the bar, with its source cast to CharacterData. Only
		// IconChanged is reported as handled.
		UpdateCharacter((CharacterData)e.GetSource());
		
		switch (e.GetEventType()) 
		{
		case CharacterEventType.IconChanged:
			_avatarImage.SetTexture((Texture)e.GetObject());
			return true;
		}
		
		return false;
	}
}
