/*
 * Shows a stacked popup for each gain the current player reports: gold, potion and upgrade
 * quantity changes, XP changes and level-ups. CreateFarmableTicker registers it as a persistent
 * player listener, which DoDestroy removes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FarmableTicker : UIContainer, ICharacterHandler {

	private List<TickerDisplay> _activeTickers;
	
	public FarmableTicker()
		:base(){}
	
	public override void DoDestroy() {
		if(GameManager.GetCurrentPlayer()) {
			GameManager.GetCurrentPlayer().RemoveListenerPersistent(this);
		}
		base.DoDestroy();
	}
	
	protected override void InitializeElement() {
		_activeTickers = new List<TickerDisplay>();
		// The ticker itself takes no hits.
		SetCanBeHit(false);
	}
	
	private void addTick(int amount, string texture) {
		TickerDisplay td = TickerDisplay.CreateTickerDisplay(texture, amount, _activeTickers);
		// Existing popups move down before the new one is added: with two at 0.85 and 0.75 they
		// move to 0.75 and 0.65, and the new one takes 0.85.
		foreach(TickerDisplay board in _activeTickers) {
			Vector2 currentPos = board._targetPos;
			board._targetPos = new Vector2(currentPos.x, currentPos.y - 0.1f);
		}
		td.SetRelativeScreenPosition(new Vector2(0.9f, 0.85f), 5);
		td._targetPos = new Vector2(0.9f, 0.85f);
		td.transform.parent = transform;
		_activeTickers.Add(td);
	}
	
	public void Init() {
	}

	#region HandleCharacterEvent implementation
	public bool HandleCharacterEvent (CharacterEvent e) {
		switch(e.GetEventType()) {
			case CharacterEventType.ItemQtyChanged:
				// GetObject holds the item type as an int and GetTarget the change amount; other
				// item types show nothing.
				switch((ItemType)(int)e.GetObject()) {
					case ItemType.Gold:
						int goldDif = (int)e.GetTarget();
						addTick(goldDif, "UITextures/BoastingSelectPanel/LootGold");
						break;
					case ItemType.Potion:
						int potDif = (int)e.GetTarget();
						addTick(potDif, "UITextures/HUD/Player/PotionButton");
						break;
					case ItemType.Upgrade:
						int upgradeDif = (int)e.GetTarget();
						addTick(upgradeDif, "UITextures/Customization_UI/UI/UpgradeTokenIcon");
						break;
				}
				break;
			case CharacterEventType.XPChanged:
				int xpDif = (int)e.GetTarget();
				addTick(xpDif, "UITextures/BoastingSelectPanel/LootXP");
				break;
			case CharacterEventType.LevelChangedByXP:
				// A level-up shows a fixed amount of 1.
				addTick(1, "UITextures/Monetization/LevelUpIcon");
				break;
		}
		return false;
	}
	#endregion
	
	public static FarmableTicker CreateFarmableTicker() {
		GameObject go = new GameObject("FarmableTicker");
		FarmableTicker ft = go.AddComponent<FarmableTicker>();
		GameManager.GetCurrentPlayer().AddListenerPersistent(ft);
		ft.Initialize();
		ft.Show();
		return ft;
	}
}
