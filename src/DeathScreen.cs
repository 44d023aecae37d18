/*
 * Builds the screen shown after the player dies, which offers three ways back (paying gold, paying
 * crystal or spending a friend) plus a button to leave the maze. CreateDeathScreen stores the
 * three costs before Initialize, shows the screen, hides the home panel and pauses the game. The
 * screen listens to its own buttons. Each resurrect path unpauses the game, ends combat if it is
 * running, restores health to the default maximum, reports the revival, shows the home panel again
 * and destroys this GameObject. Items found in the current maze are laid out as buttons under the
 * "Or You Will Lose" text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DeathScreen : UIContainer, IUIHandler
{
	private ButtonUIElement _goldBargainButton;
	private ButtonUIElement _crystalBargainButton;
	private ButtonUIElement _friendBargainButton;	
	private ButtonUIElement _backButton;
	
	private UITextElement _goldBargainText;
	private UITextElement _crystalBargainText;
	private UITextElement _friendBargainText;
	private UITextElement _backText;
	
	private UI3DIcon _goldIcon;
	private UI3DIcon _crystalIcon;
	private UI3DIcon _friendIcon;
	
	private UITextElement _youDied;
	private UITextElement _ressurectUsing;
	private UITextElement _youWillLose;
	
	/// <summary>
	/// Holds one button per item in MazeSystem's found items. The buttons are built once in
	/// InitializeElement, and DoShow walks this list.
	/// </summary>
	private List<EquippableItemButton> _lostItems;
	
	/// <summary>
	/// These are set by CreateDeathScreen before Initialize runs. InitializeElement copies the gold
	/// and crystal costs into the labels once, so changing them later does not update the text.
	/// HandleUIEvent still reads them at click time.
	/// </summary>
	private int _goldBargainCost;
	private int _crystalBargainCost;
	private int _friendBargainCost;
	
	public DeathScreen()
	{
	}
	
	protected override void InitializeElement()
	{
		_lostItems = new List<EquippableItemButton>();
		
		UI3DIcon panel = UI3DIcon.Create3DIcon("UITextures/Resurrect/resurrect panel background");
		panel.SetPixelDimensions(1280, 768);
		// The layers use different third arguments: the panel 7, the buttons 6.4, and the labels
		// and icons 6.3. Keep these values distinct when adding elements.
		panel.SetRelativeScreenPosition(new Vector2(.5f, .5f), 7);
		panel.transform.parent = transform;
		
		_goldBargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down", null);
		_crystalBargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down", null);
		// Only the friend button gets a disabled texture, because it is the only one switched off
		// below.
		_friendBargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down", "buttons/bargainbutton_disabled");
		_backButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down", null);
		
		// Registering this screen on every button routes all clicks into HandleUIEvent.
		_goldBargainButton.AddListener(this);
		_crystalBargainButton.AddListener(this);
		_friendBargainButton.AddListener(this);
		_backButton.AddListener(this);
		
		_goldBargainButton.SetPixelDimensions(356, 206);
		_crystalBargainButton.SetPixelDimensions(356, 206);
		_friendBargainButton.SetPixelDimensions(356, 206);
		_backButton.SetPixelDimensions(512,256);
		
		_goldBargainButton.SetRelativeScreenPosition(new Vector2(.2f, .6f), 6.4f);
		_crystalBargainButton.SetRelativeScreenPosition(new Vector2(.5f, .6f), 6.4f);
		_friendBargainButton.SetRelativeScreenPosition(new Vector2(.8f, .6f),  6.4f);
		_backButton.SetRelativeScreenPosition(new Vector2(.5f, .1f),  6.4f);
		
		_goldBargainButton.transform.parent = transform;
		_crystalBargainButton.transform.parent = transform;
		_friendBargainButton.transform.parent = transform;
		_backButton.transform.parent = transform;
		
		// With a gold cost of 250 this label reads "250". A screen made without CreateDeathScreen
		// shows 0.
		_goldBargainText = UITextElement.CreateText("" + _goldBargainCost, "GRF", 82, -1);
		_crystalBargainText = UITextElement.CreateText("" + _crystalBargainCost, "GRF", 82, -1);
		// The cost text is always replaced below, by "Friend" or by an empty string, so the friend
		// cost number never appears.
		_friendBargainText = UITextElement.CreateText("" + _friendBargainCost, "GRF", 62, -1);
		_backText = UITextElement.CreateText("Leave Maze", "GRF", 82, -1);
		// With no slotted friends the friend button is disabled and its label blanked. The friend
		// icon is still placed.
		if (!PartyManager.GetInstance().HasSlottedFriends())
		{
			_friendBargainButton.SetButtonEnabled(false);
			_friendBargainText.SetText("");
		}
		else
		{
			_friendBargainText.SetText("Friend");
		}
		
		_youDied = UITextElement.CreateText("YOU DIED", "GRF", 82, -1);
		_ressurectUsing = UITextElement.CreateText("Resurrect Using", "GRF", 62, -1);
		_youWillLose = UITextElement.CreateText("Or You Will Lose", "GRF", 62, -1);
		
		_goldBargainText.SetColor(Color.black);
		_crystalBargainText.SetColor(Color.black);
		_friendBargainText.SetColor(Color.black);
		_backText.SetColor(Color.black);
		_youDied.SetColor(Color.black);
		_ressurectUsing.SetColor(Color.black);
		_youWillLose.SetColor(Color.black);
		
		// Labels and icons sit over the buttons. Marking them unhittable keeps them from taking
		// clicks meant for the buttons.
		_goldBargainText.SetCanBeHit(false);
		_crystalBargainText.SetCanBeHit(false);
		_friendBargainText.SetCanBeHit(false);
		_backText.SetCanBeHit(false);
		
		// The labels sit a little right of their button centres (gold .2 → .23) to leave room for
		// the icons at .15, .45 and .74.
		_goldBargainText.SetRelativeScreenPosition(new Vector2(.23f, .6f), 6.3f);
		_crystalBargainText.SetRelativeScreenPosition(new Vector2(.53f, .6f), 6.3f);
		_friendBargainText.SetRelativeScreenPosition(new Vector2(.84f, .6f),  6.3f);
		_backText.SetRelativeScreenPosition(new Vector2(.5f, .1f),  6.3f);
		
		_youDied.SetRelativeScreenPosition(new Vector2(.5f, .82f), 6.3f);
		_ressurectUsing.SetRelativeScreenPosition(new Vector2(.5f, .71f), 6.3f);
		_youWillLose.SetRelativeScreenPosition(new Vector2(.5f, .43f), 6.3f);
		
		_goldBargainText.transform.parent = transform;
		_crystalBargainText.transform.parent = transform;
		_friendBargainText.transform.parent = transform;
		_backText.transform.parent = transform;
		_youDied.transform.parent = transform;
		_ressurectUsing.transform.parent = transform;
		_youWillLose.transform.parent = transform;
		
		_goldIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
		_crystalIcon = UI3DIcon.Create3DIcon("UITextures/pre-battle/BargainIconCrystal");
		_friendIcon = UI3DIcon.Create3DIcon("UITextures/pre-battle/BargainIconFriend");
		
		_goldIcon.SetPixelDimensions(128, 128);
		_crystalIcon.SetPixelDimensions(128, 128);
		_friendIcon.SetPixelDimensions(128, 128);
		
		_goldIcon.SetRelativeScreenPosition(new Vector2(.15f, .6f), 6.3f);
		_crystalIcon.SetRelativeScreenPosition(new Vector2(.45f, .6f), 6.3f);
		_friendIcon.SetRelativeScreenPosition(new Vector2(.74f, .6f), 6.3f);
		
		_goldIcon.SetCanBeHit(false);
		_crystalIcon.SetCanBeHit(false);
		_friendIcon.SetCanBeHit(false);
		
		_goldIcon.transform.parent = transform;
		_crystalIcon.transform.parent = transform;
		_friendIcon.transform.parent = transform;
		
		// Each found item steps .13 to the right from .16. The fourth item (i = 3) sits at .55,
		// and from the eighth item (i = 7, x = 1.07) positions pass 1.0.
		int i = 0;
		foreach(UnlockableItem item in MazeSystem.GetInstance()._foundItems)
		{
			EquippableItemButton button = EquippableItemButton.CreateButton(item, this);
			button.SetRelativeScreenPosition(new Vector2(.16f + .13f * i, .29f), 6.3f);
			button.transform.parent = transform;
			++i;
			_lostItems.Add(button);
		}
	}
	
	/// <summary>
	/// This runs on every Show, so the item buttons' store assets are hidden again each time the
	/// screen appears.
	/// </summary>
	protected override void DoShow()
	{
		foreach(EquippableItemButton button in _lostItems)
		{
			button.hideStoreAssets();
		}
	}
	
	/// <summary>
	/// Dispatches clicks from the bargain, leave and item buttons, and the friend-picker answer. It
	/// returns true for every event, including ignored ones.
	/// </summary>
	public bool HandleUIEvent(UIEvent e)
	{
		if(e.GetEventType() == UIEventType.ButtonClicked)
		{
			if(e.GetSource() == _goldBargainButton)
			{
				// If gold is short (for example cost 100 with 80 held), nothing happens and the
				// screen stays up. The player is charged only when the count covers the cost.
				if(_goldBargainCost <= GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold))
				{
					// The game is unpaused before the state check, and combat is ended before the
					// gold is taken.
					GameStateManager.GetInstance().UnPause();
					
					if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.combatMode)
					{
						GameStateManager.GetInstance().EndCombat();
					}
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Gold, _goldBargainCost);
					
					GameStateManager.GetInstance().OpenCurtains(null);
					
					CharacterData character = GameManager.GetCurrentPlayer();
					character.SetHealth(CharacterData.DEFAULT_MAX_HEALTH);
					ReportingManager.GetInstance().SendPlayerRevivedMessage();	
					
					HomePanel.GetInstance().Show();
					// Every element was parented to this transform, so destroying the GameObject
					// removes the whole screen.
					GameObject.Destroy(gameObject);
				}
			}
			else if(e.GetSource() == _crystalBargainButton)
			{
				// This branch mirrors the gold path, but uses the crystal count and cost.
				if(_crystalBargainCost <= GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal))
				{
					GameStateManager.GetInstance().UnPause();
					
					if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.combatMode)
					{
						GameStateManager.GetInstance().EndCombat();
					}
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Crystal, _crystalBargainCost);
					
					GameStateManager.GetInstance().OpenCurtains(null);
					
					CharacterData character = GameManager.GetCurrentPlayer();
					character.SetHealth(CharacterData.DEFAULT_MAX_HEALTH);
					ReportingManager.GetInstance().SendPlayerRevivedMessage();
					
					HomePanel.GetInstance().Show();
					GameObject.Destroy(gameObject);
				}
			}
			else if(e.GetSource() == _friendBargainButton)
			{
				// This opens the friend picker and listens to it. The chosen friend is handled in
				// the MessageBoxAnswered branch below, and the screen stays open until then.
				SpendAFriend.CreateSpendAFriend().AddListener(this);
			}
			else if(e.GetSource() == _backButton)
			{
				// The failure report reads the current maze and room names, so a current room must
				// exist here.
				GameStateManager.GetInstance().UnPause();
				ReportingManager.GetInstance().SendMazeFailedMessage(true, GameManager.GetCurrentMaze().GetMazeName(), MazeRoomManager.GetInstance().GetCurrentRoom().GetRoomName());

				// In combat, EndCombatToMainMenu closes the run. Otherwise health is reset and
				// FinishMaze is called.
				if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.combatMode)
				{
					GameStateManager.GetInstance().EndCombatToMainMenu(null);
				}
				else
				{
					CharacterData character = GameManager.GetCurrentPlayer();
					character.SetHealth(CharacterData.DEFAULT_MAX_HEALTH);
					GameStateManager.GetInstance().FinishMaze(null);
				}
				
				// Health is reset again after either path, so outside combat it is set twice.
				CharacterData char1 = GameManager.GetCurrentPlayer();
				char1.SetHealth(CharacterData.DEFAULT_MAX_HEALTH);
					
				HomePanel.GetInstance().Show();
				GameObject.Destroy(gameObject);
			}
			else
			{
				// Any click from a source other than the four buttons lands here. The event object
				// is cast to UnlockableItem and shown in a popup.
				UnlockableItem item = (UnlockableItem) e.GetObject();
				NonFarmablePopup.CreatePopup(item, false);
			}
	    }
		else if(e.GetEventType() == UIEventType.MessageBoxAnswered)
		{
			// The picker's answer is cast to SocialUser. No cost check runs on this path.
			SocialUser friend = (SocialUser) e.GetObject();
			// The TimeSpan of one day, zero hours, minutes, seconds and milliseconds is passed to
			// UseAFriend.
			PartyManager.GetInstance().UseAFriend(friend, new TimeSpan(1,0,0,0,0));
			GameStateManager.GetInstance().UnPause();
			if(GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.combatMode)
			{
				GameStateManager.GetInstance().EndCombat();
			}
			
			GameStateManager.GetInstance().OpenCurtains(null);
			
			PlayerData player = GameManager.GetCurrentPlayer();
			// SetHealth runs after ResurrectWithFriend, so health ends at the default maximum
			// whatever that call does.
			player.ResurrectWithFriend(friend);
			player.SetHealth(CharacterData.DEFAULT_MAX_HEALTH);
			ReportingManager.GetInstance().SendPlayerRevivedMessage();
			
			HomePanel.GetInstance().Show();
			GameObject.Destroy(gameObject);
		}
		
		return true;
	}
	
	public void Init()
	{
	}
	
	/// <summary>
	/// The costs must be assigned before Initialize, because InitializeElement reads them into the
	/// labels. The pause and hidden home panel set here are undone by each exit path in
	/// HandleUIEvent.
	/// </summary>
	public static DeathScreen CreateDeathScreen(int goldCost, int crystalCost, int friendCost)
	{
		GameObject deathScreenObj = new GameObject("DeathScreen");
		DeathScreen screen = (DeathScreen)deathScreenObj.AddComponent(typeof(DeathScreen));
		screen._friendBargainCost = friendCost;
		screen._goldBargainCost = goldCost;
		screen._crystalBargainCost = crystalCost;
		screen.Initialize();
		screen.Show();
		HomePanel.GetInstance().Hide();
		GameStateManager.GetInstance().Pause(true);
		
		return screen;
	}
}
