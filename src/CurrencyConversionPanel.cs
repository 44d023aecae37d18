/*
 * Builds a pop-up panel where the player picks how much to convert: crystals to gold, upgrade
 * tokens or levels, or gold to potions. CreateConversionPanel sets the conversion type and a
 * starting amount, builds the UI, then calls incrementValues once so the panel opens already
 * showing a step. The up and down arrows, clicked or held, adjust _toValue (what is received) and
 * _fromValue (what is paid) within caps taken from the player's holdings. buyItems spends and
 * grants when the player can afford it, and otherwise asks whether to buy more currency.
 */
using UnityEngine;

public class CurrencyConversionPanel : UIContainer, IUIHandler
{
	public enum ConversionType
	{
		CrystalToGold
		,CrystalToUpgrade
		,CrystalToLevel
		,GoldToPotion
	}
	
	UITextElement _fromText;
	UITextElement _toText;
	UI3DIcon _fromIcon;
	UI3DIcon _toIcon;
	UI3DIcon _titleIcon;
	UI3DIcon _arrowIcon;
	
	ButtonUIElement _buyButton;
	UITextElement _buyText;
	
	ButtonUIElement _upButton;
	ButtonUIElement _downButton;
	ButtonUIElement _cancelButton;
		
	/// <summary>
	/// Set by CreateConversionPanel before the UI is built; every switch in the class branches on
	/// it.
	/// </summary>
	ConversionType _conversionType;
	
	/// <summary>
	/// Gold received per crystal, crystals paid per upgrade token, and gold paid per potion. These
	/// are instance fields so an active sale can rescale them in InitializeElement.
	/// </summary>
	int GOLD_CRYSTAL_RATIO = 1000;
	int CRYSTAL_UPGRADE_RATION = 5;
	int GOLD_POTION_RATION = 300;
	
	/// <summary>
	/// Amount received and amount paid; the step methods recompute them together and show them in
	/// _toText and _fromText.
	/// </summary>
	int _toValue;
	int _fromValue;
	
	/// <summary>
	/// Frames the current arrow press has lasted; Update adds one per frame, so repeat speed
	/// follows the frame rate.
	/// </summary>
	float _holdTime;
	bool _heldDown;
	/// <summary>
	/// Direction of the held arrow: true steps up, false steps down.
	/// </summary>
	bool _up = true;
	
	protected override void InitializeElement()
	{
		// When a consumable sale is active, its first value names which rate to change and its
		// second is a multiplier, parsed with the invariant culture so a decimal point reads the
		// same in every locale.
		DateEvent consumableSale = FutureEventsManager.GetInstance().GetActiveEvent(DateEventType.ConsumableSaleDay);
		if ( consumableSale )
		{
			float multiplier = float.Parse(consumableSale.GetValue2(), System.Globalization.CultureInfo.InvariantCulture);
			switch( consumableSale.GetValue() )
			{
				case "Gold":
					// Gold per crystal is divided by the multiplier, e.g. 0.5 gives 2000, while
					// the other two rates are multiplied, e.g. 0.5 makes upgrades ceil(2.5) = 3
					// crystals and potions 150 gold; all results round up.
					GOLD_CRYSTAL_RATIO = Mathf.CeilToInt(GOLD_CRYSTAL_RATIO/multiplier);
					break;
				case "Upgrade":
					CRYSTAL_UPGRADE_RATION = Mathf.CeilToInt(CRYSTAL_UPGRADE_RATION*multiplier);
					break;
				case "Potion":
					GOLD_POTION_RATION = Mathf.CeilToInt(GOLD_POTION_RATION*multiplier);
					break;	
			}
		}
		
		
		
		UI3DIcon cryPanel = UI3DIcon.Create3DIcon("UITextures/Monetization/Monetization Crystal Panel");
		cryPanel.SetPixelDimensions(UIManager.EXPECTED_WIDTH*0.8f,UIManager.EXPECTED_HEIGHT*0.8f);
		cryPanel.SetRelativeScreenPosition(new Vector2(0.5f,0.5f),1f);
		cryPanel.transform.parent = transform;
		
		UITextElement cryText = UITextElement.CreateText("Get More","GRF",62);
		cryText.SetColor(new Color(0.5f,0.1f,0.1f));
		cryText.SetRelativeScreenPosition(new Vector2(0.37f,0.7f),0.5f);
		cryText.transform.parent = transform;
		
		_cancelButton = ButtonUIElement.CreateButton("UITextures/LandmarkPanel/X_button","UITextures/LandmarkPanel/X_button_down");
		_cancelButton.SetPixelDimensions(128,128);
		_cancelButton.SetRelativeScreenPosition(new Vector2(0.8f,0.78f),0.6f);
		_cancelButton.AddListener(this);
		_cancelButton.transform.parent = transform;
		
		_buyText = UITextElement.CreateText("Buy","GRF",62);
		_buyText.SetRelativeScreenPosition(new Vector2(0.55f,0.3f),0.5f);
		_buyText.transform.parent = transform;
		
		_buyButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up","buttons/button_red_smaller_down");
		_buyButton.AddListener(this);
		_buyButton.SetPixelDimensions(256,128);
		_buyButton.SetRelativeScreenPosition(new Vector2(0.55f,0.3f),0.6f);
		_buyButton.transform.parent = transform;
		
		// Title, source and target icons depend on the conversion type; the arrow and the layout
		// below are shared.
		switch( _conversionType )
		{
			case ConversionType.CrystalToGold:
				_fromIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/CrystalIcon");
				_toIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
				_titleIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
				break;
			case ConversionType.CrystalToUpgrade:
				_fromIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/CrystalIcon");
				_toIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/UpgradeTokenIcon");
				_titleIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/UpgradeTokenIcon");
				break;
			case ConversionType.CrystalToLevel:
				_fromIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/CrystalIcon");
				_toIcon = UI3DIcon.Create3DIcon("UITextures/Monetization/LevelIcon");
				_titleIcon = UI3DIcon.Create3DIcon("UITextures/Monetization/LevelIcon");
				break;		
			case ConversionType.GoldToPotion:
				_fromIcon = UI3DIcon.Create3DIcon("UITextures/BoastingSelectPanel/BoastingCoin");
				_toIcon = UI3DIcon.Create3DIcon("UITextures/HUD/Player/PotionButton");
				_titleIcon = UI3DIcon.Create3DIcon("UITextures/HUD/Player/PotionButton");
				break;							
		}
		_arrowIcon = UI3DIcon.Create3DIcon("UITextures/Customization_UI/UI/UpgradeArrow");
		_fromIcon.SetPixelDimensions(128,128);
		_toIcon.SetPixelDimensions(128,128);
		_titleIcon.SetPixelDimensions(128,128);
		_arrowIcon.SetPixelDimensions(128,128);
		_fromIcon.SetRelativeScreenPosition(new Vector2(0.27f,0.5f),0.5f);
		_toIcon.SetRelativeScreenPosition(new Vector2(0.57f,0.5f),0.5f);
		_titleIcon.SetRelativeScreenPosition(new Vector2(0.49f,0.7f),0.5f);
		_arrowIcon.SetRelativeScreenPosition(new Vector2(0.47f,0.5f),0.5f);
		
		
		_fromIcon.transform.parent = this.transform;
		_toIcon.transform.parent = this.transform;
		_titleIcon.transform.parent = this.transform;
		_arrowIcon.transform.parent = this.transform;
		
		_upButton = ButtonUIElement.CreateButton("UITextures/Customization_UI/UI/Customization_UI_arrow_up","UITextures/Customization_UI/UI/Customization_UI_arrow_upPush");
		_upButton.SetPixelDimensions(128,128);
		_upButton.SetRelativeScreenPosition(new Vector2(0.67f,0.58f),0.5f);
		_upButton.AddListener(this);
		_upButton.transform.parent = transform;
		
		_downButton = ButtonUIElement.CreateButton("UITextures/Customization_UI/UI/Customization_UI_arrow_down","UITextures/Customization_UI/UI/Customization_UI_arrow_downPush");
		_downButton.SetPixelDimensions(128,128);
		_downButton.SetRelativeScreenPosition(new Vector2(0.67f,0.42f),0.5f);
		_downButton.AddListener(this);
		_downButton.transform.parent = transform;
		
		// Both counters start at 0; CreateConversionPanel fills them through incrementValues right
		// after initialization.
		_fromText = UITextElement.CreateText("0","GRF",59);
		_toText = UITextElement.CreateText("0","GRF",59);
		_fromText.SetColor(Color.black);
		_toText.SetColor(Color.black);
		_fromText.SetAlignment(TextAnchor.MiddleLeft,TextAlignment.Left);
		_toText.SetAlignment(TextAnchor.MiddleLeft,TextAlignment.Left);
		_fromText.SetRelativeScreenPosition(new Vector2(0.32f,0.49f),0.5f);
		_toText.SetRelativeScreenPosition(new Vector2(0.62f,0.49f),0.5f);

		
		_fromText.transform.parent = this.transform;
		_toText.transform.parent = this.transform;
	}
	
	
	/// <summary>
	/// Adds one step to the received amount and recomputes the cost from it. Gold is capped so the
	/// player's total stays at most 999999, and upgrades and potions at 99 owned; once at the cap,
	/// further steps change nothing.
	/// </summary>
	void incrementValues()
	{
		switch( _conversionType )
		{
			case ConversionType.CrystalToGold:
				if ( _toValue != 999999-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) )
				{
					// Gold grows by one rate step, is clamped to the cap, and the crystal cost is
					// the integer quotient. With 998500 gold the cap is 1500: the first step gives
					// 1000 for 1 crystal, and the second clamps to 1500, still for 1 crystal.
					_toValue+=GOLD_CRYSTAL_RATIO;
					if ( _toValue >= 999999-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) )
					{
						_toValue = 999999-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold);
					}
					_fromValue = _toValue/GOLD_CRYSTAL_RATIO;
				}
				break;
			case ConversionType.CrystalToUpgrade:
				// Upgrade tokens, like potions below, step by one, cap at 99 minus what the player
				// owns, and cost a fixed rate per unit.
				if ( _toValue != 99-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Upgrade)  )
				{
					_toValue++;
					if ( _toValue >= 99-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Upgrade)  )
					{
						_toValue = 99-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Upgrade);
					}
					_fromValue = _toValue*CRYSTAL_UPGRADE_RATION;
				}	
				break;
			case ConversionType.CrystalToLevel:
				// Stepping continues while _toValue is at most 35 minus the current level. The
				// cost is rebuilt each step as the sum of ceil((level + i) / 3) over the levels
				// bought, e.g. at level 4 buying 2 levels costs ceil(4/3) + ceil(5/3) = 4
				// crystals.
				if ( _toValue <= 35-GameManager.GetCurrentPlayer().GetLevel() )
				{
					_toValue++;
					_fromValue = 0;
					for ( int i = 0; i < _toValue; i++)
					{
						_fromValue+=Mathf.CeilToInt( (GameManager.GetCurrentPlayer().GetLevel()+i)/3.0f);
					}
				}
				break;
			case ConversionType.GoldToPotion:	
				if ( _toValue != 99-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Potion)  )
				{
					_toValue++;
					if ( _toValue >= 99-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Potion)  )
					{
						_toValue = 99-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Potion);
					}
					_fromValue = _toValue*GOLD_POTION_RATION;
				}	
				break;
		}
		_fromText.SetText(""+_fromValue);
		_toText.SetText(""+_toValue);
	}
	
	/// <summary>
	/// Removes one step without checking caps; for gold it takes one crystal off the cost rather
	/// than recomputing the quotient.
	/// </summary>
	void decrementValues()
	{
		switch( _conversionType )
		{
			case ConversionType.CrystalToGold:
				_toValue-=GOLD_CRYSTAL_RATIO;
				_fromValue--;
				break;
			case ConversionType.CrystalToUpgrade:
				_toValue--;
				_fromValue-=CRYSTAL_UPGRADE_RATION;
				break;
			case ConversionType.CrystalToLevel:
				_toValue--;
				_fromValue = 0;
				for ( int i = 0; i < _toValue; i++)
				{
					_fromValue+=Mathf.CeilToInt( (GameManager.GetCurrentPlayer().GetLevel()+i)/3.0f);
				}
				break;
			case ConversionType.GoldToPotion:	
				_toValue--;
				_fromValue-=GOLD_POTION_RATION;
				break;
		}
		// If either amount went negative, both reset to zero, so the panel never shows a negative
		// quantity or cost.
		if ( _toValue < 0 || _fromValue < 0 )
		{
			_toValue = 0;
			_fromValue = 0;
		}
		
		
		
		_fromText.SetText(""+_fromValue);
		_toText.SetText(""+_toValue);
	}
	
	/// <summary>
	/// Does nothing; setup happens in InitializeElement.
	/// </summary>
	public void Init()
	{
	}
	

	/// <summary>
	/// Auto-repeat for held arrows. Because _holdTime counts frames, the first repeat fires on
	/// frame 20 of the hold and then every 10 frames (30, 40, ...). When nothing is held, the count
	/// resets.
	/// </summary>
	void Update()
	{		
		if ( _heldDown )
		{	
			_holdTime++;
			if ( _holdTime > 10 && (_holdTime % 10) == 0 )
			{
				if ( _up )
				{
					incrementValues();
				}
				else
				{
					decrementValues();
				}
			}
		}
		else
		{
			_holdTime = 0;
		}
	}
	
	
	/// <summary>
	/// Handles answers from the shortage message box, arrow and buy clicks, and arrow press and
	/// release; it always reports the event as handled.
	/// </summary>
	public bool HandleUIEvent(UIEvent e)
	{
		if ( e.GetEventType() == UIEventType.MessageBoxAnswered )
		{
			// A true answer means Yes. For potions the shortfall is gold, so a crystal-to-gold
			// panel opens asking for the missing amount, cost minus gold owned; other types open
			// the crystal shop. This panel stays open either way.
			if ( (bool)e.GetObject() )
			{	
				if ( _conversionType == ConversionType.GoldToPotion )
				{
					CreateConversionPanel(ConversionType.CrystalToGold,_fromValue-GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold));
				}
				else
				{
					BuyCrystalsPanel.CreateCrystalPanel();
				}
			}
		}
		
		if ( e.GetEventType() == UIEventType.ButtonClicked )
		{
			// A click gives a single step; holding is handled by ButtonDown and Update.
			if ( e.GetSource() == _cancelButton )
			{
				DestroyElement();
			}
			if ( e.GetSource() == _upButton )
			{
				incrementValues();
			}
			if ( e.GetSource() == _downButton )
			{
				decrementValues();
			}
			if ( e.GetSource() == _buyButton )
			{
				buyItems();
			}
		}
		// A press starts a hold in that arrow's direction. Losing focus or a mouse-up ends it,
		// which lets Update reset the frame count.
		if ( e.GetEventType() == UIEventType.ButtonDown )
		{
			if ( e.GetSource() == _upButton )
			{
				_up = true;
				_heldDown = true;
			}
			if ( e.GetSource() == _downButton )
			{
				_up = false;
				_heldDown = true;
			}
		}
		else if ( e.GetEventType() == UIEventType.ButtonDefocused || e.GetEventType() == UIEventType.MouseUp)
		{
			_heldDown = false;
		}
		return true;
	} 
	
	
	/// <summary>
	/// Checks the payer's balance against _fromValue. On success it grants _toValue, takes the cost
	/// and closes the panel; otherwise the panel stays open and a Yes/No message box is shown,
	/// whose answer comes back to HandleUIEvent.
	/// </summary>
	void buyItems()
	{
		switch( _conversionType )
		{
			case ConversionType.CrystalToGold:
				if ( GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal) >= _fromValue )
				{
					GameManager.GetCurrentPlayer().AddGold(_toValue);
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Crystal,_fromValue);
					DestroyElement();
				}
				else
				{
					MessageBox message = MessageBox.CreateMessageBox("You don't have enough crystals. Buy more?","Yes","No");
					message.SetYesEnabled(true);
					message.AddListener(this);
				}
				break;
			case ConversionType.CrystalToUpgrade:
				if ( GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal) >= _fromValue )
				{
					GameManager.GetCurrentPlayer().IncrementItem(ItemType.Upgrade,_toValue);
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Crystal,_fromValue);
					DestroyElement();
				}	
				else
				{
					MessageBox message = MessageBox.CreateMessageBox("You don't have enough crystals. Buy more?","Yes","No");
					message.SetYesEnabled(true);
					message.AddListener(this);
				}
				break;
			case ConversionType.CrystalToLevel:
				if ( GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal) >= _fromValue )
				{
					// The level is set directly to the current level plus the number bought.
					GameManager.GetCurrentPlayer().SetPlayerLevel(GameManager.GetCurrentPlayer().GetLevel()+_toValue);
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Crystal,_fromValue);
					DestroyElement();
				}	
				else
				{
					MessageBox message = MessageBox.CreateMessageBox("You don't have enough crystals. Buy more?","Yes","No");
					message.SetYesEnabled(true);
					message.AddListener(this);
				}
				break;					
			case ConversionType.GoldToPotion:	
				// Potions are paid in gold, so the balance check and the message text use gold
				// instead of crystals.
				if ( GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold) >= _fromValue )
				{
					
					GameManager.GetCurrentPlayer().IncrementItem(ItemType.Potion,_toValue);
					GameManager.GetCurrentPlayer().DecrementItem(ItemType.Gold,_fromValue);
					DestroyElement();
				}
				else
				{
					MessageBox message = MessageBox.CreateMessageBox("You don't have enough Gold. Buy more?","Yes","No");
					message.SetYesEnabled(true);
					message.AddListener(this);
				}
				break;							
		}
	}
	
	/// <summary>
	/// _conversionType and _toValue are set before Initialize runs and before incrementValues reads
	/// them. _toValue starts one step short of neededValue, so the single step lands on it: 3
	/// potions needed gives 2, then 3. For gold the need is first rounded down to whole thousands,
	/// e.g. 2500 becomes 2000, and the step adds the rate, giving 3000 gold for 3 crystals at the
	/// default rate. A zero need leaves _toValue at 0, so the panel opens at one step.
	/// </summary>
	public static CurrencyConversionPanel CreateConversionPanel(ConversionType type,int neededValue)
	{		
		GameObject go = new GameObject("CurrencyConversionPanel");
		CurrencyConversionPanel panel = go.AddComponent<CurrencyConversionPanel>();
		panel._shouldPopup = true;
		panel._conversionType = type;
		if ( neededValue != 0 )
		{
			panel._toValue = neededValue-1;
			if ( type == ConversionType.CrystalToGold )
			{
				int reducedValue = neededValue/1000;
				panel._toValue = reducedValue*1000;
			}
		}
		panel.Initialize();
		panel.incrementValues();
		panel.Show();
		return panel;
	}
}
