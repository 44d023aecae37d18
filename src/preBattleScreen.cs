/*
 * Builds and runs the screen shown before a battle, where the current player and the engaged enemy
 * slide in from opposite screen edges and the player picks Fight, Flee, Bargain or Change Weapon.
 * CreatePreBattleScreen assigns the enemy and then initializes, and InitializeElement builds two
 * containers, one for the fight choices and one for the bargain choices, which turnOnBargains and
 * turnOffBargains swap between. Resetup moves the player under a sliding pane, so every path that
 * leaves the screen first puts the player back under _originalPlayerParent. HandleUIEvent routes
 * every button click and callback. A fight starts only after the player pane, the enemy pane and
 * the swords have each reported a finished animation.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class PreBattleScreen : UIContainer, IUIHandler
{
    /// <summary>
    /// Parent the player had before Resetup moved it under _playerPane. Flee, both paid bargains,
    /// the friend bargain and the start of the fight all restore it before leaving, and
    /// EquippingFinished restores it while the tutorial check runs.
    /// </summary>
    private Transform _originalPlayerParent;

    //fight components
    ButtonUIElement _fightButton;
    ButtonUIElement _fleeButton;
    ButtonUIElement _bargainButton;
    ButtonUIElement _equipButton;
    UITextElement _fightText;
    UITextElement _fleeText;
    UITextElement _fleePenaltyText;
    UITextElement _surpriseText;
    UI3DIcon _vsIcon;
    UI3DIcon _overlay;
    UI3DIcon _heartIcon;
    UI3DIcon _playerWeapon1;
    UI3DIcon _playerWeapon2;
    UITextElement _useText;
    SlidingPane _playerPane;
    SlidingPane _enemyPane;
    /// <summary>
    /// Shown in the fight view and hidden during bargaining and weapon changes. It is also parented
    /// directly to this screen, not to _fightComponents, so hiding the fight components on Fight
    /// leaves it alone.
    /// </summary>
    public EnemyPanel _enemyStats;
    UIContainer _fightComponents;

    //bargain components
    UIContainer _bargainComponents;
    ButtonUIElement _goldBargainButton;
    ButtonUIElement _crystalBargainButton;
    ButtonUIElement _friendBargainButton;
    ButtonUIElement _backButton;
    UITextElement _goldBargainText;
    UITextElement _crystalBargainText;
    UITextElement _friendBargainText;
    UITextElement _backText;
    UI3DIcon _goldIcon;
    UI3DIcon _crystalIcon;
    UI3DIcon _friendIcon;
    UI3DIcon _disabledOverlay;

    /// <summary>
    /// Copied from the enemy in InitializeElement. A paid bargain only goes through when the player
    /// holds at least this many of the matching item.
    /// </summary>
    private int _goldBargainCost;
    private int _crystalBargainCost;
    private int _friendBargainCost;
    public EngageEnemy _enemy;
    /// <summary>
    /// Counts AnimationFinished events from the player pane, the enemy pane and the swords after
    /// Fight is pressed. When it reaches 3 the fight starts.
    /// </summary>
    private int _finishClosingCount;


    public PreBattleScreen()
    {
    }

    protected override void InitializeElement()
    {
        // Reset here so the three-event count for starting a fight begins at zero for this screen.
        _finishClosingCount = 0;

        _fightComponents = UIContainer.CreateContainer();
        _fightComponents.transform.parent = transform;

        // These reads need _enemy, which CreatePreBattleScreen assigns before Initialize runs.
        _goldBargainCost = _enemy.bargainGoldCost;
        _crystalBargainCost = _enemy.bargainCrystalCost;
        _friendBargainCost = 1;

        _fightButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up","buttons/bargainbutton_down");
        _fleeButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        _bargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        _equipButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        _heartIcon = UI3DIcon.Create3DIcon("UITextures/Pre-battle/Heart");
        _fightButton.AddListener(this);
        _fleeButton.AddListener(this);
        _bargainButton.AddListener(this);
        _equipButton.AddListener(this);
        // Fight is the larger button, 542 by 256 pixels against 460 by 200 for the other three.
        // The buttons are stacked at heights .6, .43, .26 and .10 of the screen.
        _fightButton.SetPixelDimensions(542, 256);
        _fleeButton.SetPixelDimensions(460, 200);
        _bargainButton.SetPixelDimensions(460, 200);
        _equipButton.SetPixelDimensions(460, 200);
        _heartIcon.SetPixelDimensions(58, 58);
        _fightButton.SetRelativeScreenPosition(new Vector2(.5f, .6f), 6.02f);
        _fleeButton.SetRelativeScreenPosition(new Vector2(.5f, .43f), 6.02f);
        _bargainButton.SetRelativeScreenPosition(new Vector2(.5f, .26f), 6.2f);
        _equipButton.SetRelativeScreenPosition(new Vector2(.5f, .10f), 6.2f);
        _bargainButton.SetLabel("Bargain", "GRF",62, Color.black);
        _equipButton.SetLabel("Change Weapon", "GRF",62, Color.black);
        // Each button gets the same relative collision boundary, with the flag set to true, in
        // place of the default hit area.
        _fightButton.SetCustomRelativeCollisionBoundary(new Vector2(.2f, .1f),true);
        _fleeButton.SetCustomRelativeCollisionBoundary(new Vector2(.2f, .1f), true);
        _bargainButton.SetCustomRelativeCollisionBoundary(new Vector2(.2f, .1f), true);
        _equipButton.SetCustomRelativeCollisionBoundary(new Vector2(.2f, .1f), true);
        _fightButton.transform.parent = _fightComponents.transform;
        _fleeButton.transform.parent = _fightComponents.transform;
        _bargainButton.transform.parent = _fightComponents.transform;
        _equipButton.transform.parent = _fightComponents.transform;

        _fightText = UITextElement.CreateText("Fight!", "GRF", 112);
        _fleeText = UITextElement.CreateText("Flee!", "GRF", 62);
        // Penalty note placed at x .55, with the heart icon at x .58 on the same row as the Flee
        // text.
        _fleePenaltyText = UITextElement.CreateText("(Lose    )", "GRF", 42);
        _fightText.SetColor(Color.black);
        _fleeText.SetColor(Color.black);
        _fleePenaltyText.SetColor(new Color(.5f, .1f, .1f));
        _fightText.SetRelativeScreenPosition(new Vector2(.5f, .6f), 6.01f);
        _fleeText.SetRelativeScreenPosition(new Vector2(.44f, .43f), 6.01f);
        _fleePenaltyText.SetRelativeScreenPosition(new Vector2(.55f, .43f), 6.01f);
        _heartIcon.SetRelativeScreenPosition(new Vector2(.58f, .43f), 6.01f);

        _fightText.transform.parent = _fightComponents.transform;
        _fleeText.transform.parent = _fightComponents.transform;
        _fleePenaltyText.transform.parent = _fightComponents.transform;
        _heartIcon.transform.parent = _fightComponents.transform;
        // Labels and icons that sit on top of buttons are made unhittable so that clicks reach the
        // button underneath.
        _fightText.SetCanBeHit(false);
        _fleeText.SetCanBeHit(false);
        _fleePenaltyText.SetCanBeHit(false);
        _heartIcon.SetCanBeHit(false);

        // Overlay that DoShow and Update hide once the player's health is above 16. Until then it
        // stays visible over the middle of the fight view.
        _disabledOverlay = UI3DIcon.Create3DIcon("UITextures/HUD/Boasting/DisabledBoastingHighlight");
        _disabledOverlay.SetPixelDimensions(420, 150);
        _disabledOverlay.SetRelativeScreenPosition(new Vector2(.5f, .45f), 6.001f);
        _disabledOverlay.transform.parent = _fightComponents.transform;

        PlayerData player = GameManager.GetCurrentPlayer();
        // Saved before Resetup reparents the player, so this is the parent the exit paths return
        // it to.
        _originalPlayerParent = player.transform.parent;

        _enemyPane = SlidingPane.CreateSlidingPane();
        _playerPane = SlidingPane.CreateSlidingPane();

        // Hidden by DoShow and shown again by Update once the enemy pane has stopped sliding.
        _vsIcon = UI3DIcon.Create3DIcon("UITextures/Pre-battle/vsflash");
        _vsIcon.SetPixelDimensions(512, 512);
        _vsIcon.SetRelativeScreenPosition(new Vector2(0.5f, .8f), 6.5f);
        _vsIcon.SetCanBeHit(false);
        _vsIcon.transform.parent = _fightComponents.transform;

        //enemy type display
        CharacterCombatController enemyController = _enemy.GetComponent<CharacterCombatController>();
        _enemyStats = EnemyPanel.CreateInstance();
        // The enemy panel is parented to the screen itself, so turnOnBargains and turnOffBargains
        // show and hide it on their own.
        _enemyStats.SetupEnemy(enemyController, .01f);
        _enemyStats.transform.parent = transform;

        //enemy weakness display
        if (enemyController._characterType == CombatType.Individual)
        {
            EnemyCombatController enemyCombat = (EnemyCombatController)enemyController;
            float currentXOffset = 0;
            for(int i = 1; i <= 6; i++)
            {
                // Rows are weapon classes 1 to 6, shifted to index 0 to 5, and columns are the
                // enemy's combat type minus one. An entry above 1 marks a class that does extra
                // damage to this enemy.
                float effectiveness = IndividualMechanic.WEAPON_EFFECTIVENESS[i - 1,(int)enemyCombat._combatType-1];
                if (effectiveness > 1)
                {
                    // The loop index is cast straight to CharacterClass. The icon texture path
                    // uses that enum name, and the switch below uses the same value to pick the
                    // action word.
                    UI3DIcon icon = UI3DIcon.Create3DIcon("UITextures/CircleOfWeapons/" + (CharacterClass)i);
                    icon.SetPixelDimensions(70, 70);
                    // The first icon sits at x .85, and each icon found pushes the offset up by
                    // .1.
                    icon.SetRelativeScreenPosition(new Vector2(.85f - currentXOffset, .1f), 6.1f);
                    icon.transform.parent = _fightComponents.transform;
                    currentXOffset += .1f;
                    UITextElement text = UITextElement.CreateText(string.Empty, "GRF", 42);
                    text.SetAlignment(TextAnchor.MiddleRight, TextAlignment.Right);
                    text.SetRelativeScreenPosition(new Vector2(.8f, .1f), 6.1f);
                    text.transform.parent = _fightComponents.transform;
                    switch ((CharacterClass)i)
                    {
                        case CharacterClass.Sword:
                            text.SetText("Slice");
                            break;

                        case CharacterClass.Spear:
                            text.SetText("Tap");
                            break;

                        case CharacterClass.Mage:
                            text.SetText("Charge");
                            break;
                    }
                    // Leaving the loop here means at most one weakness icon and label are created,
                    // so currentXOffset ends as either 0 or .1.
                    break;
                }
            }

            // A nonzero offset means an icon was placed, so the heading is added only when a
            // weakness was found.
            if (currentXOffset > 0)
            {
                UITextElement weakToText = UITextElement.CreateText("Enemy weak to:", "GRF", 60);
                weakToText.SetColor(Color.white);
                weakToText.SetRelativeScreenPosition(new Vector2(.8f, .2f), 6.1f);
                weakToText.transform.parent = _fightComponents.transform;
            }
        }

        //my weapon
        UITextElement myWeaponText = UITextElement.CreateText("My Weapon:", "GRF", 60);
        myWeaponText.SetRelativeScreenPosition(new Vector2(.2f, .2f), 6.1f);
        myWeaponText.transform.parent = _fightComponents.transform;
        // The icons are first built from the equipped weapon's class name. UpdateWeaponIcons,
        // called from DoShow, then sets their final textures, positions and visibility.
        WeaponData playerCurrentWeapon = player.GetEquippedItem(MountLocation.Weapons).GetComponent<WeaponData>();
        _playerWeapon1 = UI3DIcon.Create3DIcon("UITextures/CircleOfWeapons/" + playerCurrentWeapon.GetCharacterClass().ToString());
        _playerWeapon1.SetPixelDimensions(70, 70);
        _playerWeapon1.SetRelativeScreenPosition(new Vector2(.3f, .1f), 6.1f);
        _playerWeapon1.transform.parent = _fightComponents.transform;
        _playerWeapon2 = UI3DIcon.Create3DIcon("UITextures/CircleOfWeapons/" + playerCurrentWeapon.GetCharacterClass().ToString());
        _playerWeapon2.SetPixelDimensions(70, 70);
        _playerWeapon2.SetRelativeScreenPosition(new Vector2(.2f,.1f), 6.1f);
        _playerWeapon2.transform.parent = _fightComponents.transform;
        _useText = UITextElement.CreateText("USE", "GRF", 42);
        _useText.SetRelativeScreenPosition(new Vector2(.2f, .1f), 6.1f);
        _useText.transform.parent = _fightComponents.transform;

        _surpriseText = UITextElement.CreateText("Surprise!", "GRF", 82);
        _surpriseText.SetColor(Color.green);
        _surpriseText.SetRelativeScreenPosition(new Vector2(.8f, .5f), .1f);
        _surpriseText.transform.parent = _fightComponents.transform;

        _overlay = UI3DIcon.Create3DIcon("UITextures/Pre-battle/pre-battle overlay");
        // The overlay spans the expected screen width and the expected height plus 160 pixels,
        // from 64*2 + 32.
        _overlay.SetPixelDimensions(UIManager.EXPECTED_WIDTH, UIManager.EXPECTED_HEIGHT + (64*2) + 32);
        _overlay.SetRelativeScreenPosition(new Vector2(.5f, .5f), 19f);
        _overlay.transform.parent = transform;
        // The fade stays on the overlay after it finishes. Pressing Fight adds a second
        // FadeIconEffect with a 0.5 second fade.
        FadeIconEffect fadeEffect = (FadeIconEffect)_overlay.gameObject.AddComponent(typeof(FadeIconEffect));
        fadeEffect._destroyWhenFinished = false;
        fadeEffect.fadeIn = true;
        fadeEffect._fadeTime = 1f;

        //bargain components
        _bargainComponents = UIContainer.CreateContainer();
        _bargainComponents.transform.parent = transform;
        _goldBargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        _crystalBargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        // Only the friend button gets a disabled texture, because it is the only bargain button
        // that can be disabled below.
        _friendBargainButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down", "buttons/bargainbutton_disabled");
        _backButton = ButtonUIElement.CreateButton("buttons/bargainbutton_up", "buttons/bargainbutton_down");
        _goldBargainButton.AddListener(this);
        _crystalBargainButton.AddListener(this);
        _friendBargainButton.AddListener(this);
        _backButton.AddListener(this);
        _goldBargainButton.SetPixelDimensions(1024, 256);
        _crystalBargainButton.SetPixelDimensions(1024, 256);
        _friendBargainButton.SetPixelDimensions(1024, 256);
        _backButton.SetPixelDimensions(1024, 256);
        _goldBargainButton.SetRelativeScreenPosition(new Vector2(.5f, .75f), .4f);
        _crystalBargainButton.SetRelativeScreenPosition(new Vector2(.5f, .55f), .4f);
        _friendBargainButton.SetRelativeScreenPosition(new Vector2(.5f, .35f), .4f);
        _backButton.SetRelativeScreenPosition(new Vector2(.5f, .1f), .4f);
        _goldBargainButton.transform.parent = _bargainComponents.transform;
        _crystalBargainButton.transform.parent = _bargainComponents.transform;
        _friendBargainButton.transform.parent = _bargainComponents.transform;
        _backButton.transform.parent = _bargainComponents.transform;
        // The costs are baked into the labels once, at build time.
        _goldBargainText = UITextElement.CreateText("Bargain with  " + _goldBargainCost, "GRF", 82);
        _crystalBargainText = UITextElement.CreateText("Bargain with  " + _crystalBargainCost, "GRF", 82);
        _backText = UITextElement.CreateText("Back", "GRF", 82);
        _friendBargainText = UITextElement.CreateText(string.Empty, "GRF", 82);

        // With no slotted friends the friend button is disabled and its label stays empty.
        // Otherwise the label is filled in.
        if (!PartyManager.GetInstance().HasSlottedFriends())
        {
            _friendBargainButton.SetButtonEnabled(false);
        }
        else
        {
            _friendBargainText.SetText("Bargain with Friend");
        }

        _goldBargainText.SetColor(Color.black);
        _crystalBargainText.SetColor(Color.black);
        _friendBargainText.SetColor(Color.black);
        _backText.SetColor(Color.black);
        _goldBargainText.SetCanBeHit(false);
        _crystalBargainText.SetCanBeHit(false);
        _friendBargainText.SetCanBeHit(false);
        _backText.SetCanBeHit(false);
        _goldBargainText.SetRelativeScreenPosition(new Vector2(.5f, .75f), .3f);
        _crystalBargainText.SetRelativeScreenPosition(new Vector2(.5f, .55f), .3f);
        _friendBargainText.SetRelativeScreenPosition(new Vector2(.5f, .35f), .3f);
        _backText.SetRelativeScreenPosition(new Vector2(.5f, .1f), .3f);
        _goldBargainText.transform.parent = _bargainComponents.transform;
        _crystalBargainText.transform.parent = _bargainComponents.transform;
        _friendBargainText.transform.parent = _bargainComponents.transform;
        _backText.transform.parent = _bargainComponents.transform;
        _goldIcon = UI3DIcon.Create3DIcon("UITextures/pre-battle/BargainIconGold");
        _crystalIcon = UI3DIcon.Create3DIcon("UITextures/pre-battle/BargainIconCrystal");
        _friendIcon = UI3DIcon.Create3DIcon("UITextures/pre-battle/BargainIconFriend");
        _goldIcon.SetPixelDimensions(128, 128);
        _crystalIcon.SetPixelDimensions(128, 128);
        _friendIcon.SetPixelDimensions(128, 128);
        _goldIcon.SetRelativeScreenPosition(new Vector2(.75f, .75f), .3f);
        _crystalIcon.SetRelativeScreenPosition(new Vector2(.75f, .55f), .3f);
        _friendIcon.SetRelativeScreenPosition(new Vector2(.75f, .35f), .3f);
        _goldIcon.SetCanBeHit(false);
        _crystalIcon.SetCanBeHit(false);
        _friendIcon.SetCanBeHit(false);
        _goldIcon.transform.parent = _bargainComponents.transform;
        _crystalIcon.transform.parent = _bargainComponents.transform;
        _friendIcon.transform.parent = _bargainComponents.transform;
        // Starts the pause, the combat setup and the slide-in once every element exists. Resetup
        // needs _playerPane, _enemyPane and _enemy to be ready.
        Resetup();
    }

    private void Resetup()
    {
        // Pauses the game, prepares for combat, closes the curtains and plays the sword clash
        // before the characters are placed.
        GameStateManager.GetInstance().Pause(true);
        GameStateManager.GetInstance().PrepareForCombat();
        GameStateManager.GetInstance().CloseCurtains(null);
        GameStateManager.GetInstance().clashSwords();
        
        //position everything in pre-battle positions
        PlayerData player = GameManager.GetCurrentPlayer();
        // The player starts just past the left edge of the screen, at relative x -.5, scaled up
        // five times and playing the "store" animation.
        player.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector2(-.5f, .25f), 10.4f);
        player.transform.eulerAngles = new Vector3(0,160,0);
        player.transform.localScale = new Vector3(5, 5, 5);
        player.transform.FindChild("model").GetComponent<Animation>().Play("store");

        _enemy.transform.localScale = new Vector3(5, 5, 5);
        CharacterCombatController enemyController = _enemy.GetComponent<CharacterCombatController>();
        // A surprised enemy plays "stun" and uses the surprise offsets. Any other enemy plays
        // "idle" and uses the normal offsets. Both start past the right edge, at x 1.5 and depth
        // 10.5, with 200 degrees as the base rotation.
        if (enemyController._isBeingSurprised)
        {
            _enemy.transform.FindChild("model").GetComponent<Animation>().Play("stun");
            _enemy.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(
                new Vector2(1.5f + _enemy._preBattleSurpriseRelScreenPositionOffset.x, .25f + _enemy._preBattleSurpriseRelScreenPositionOffset.y),
                10.5f + _enemy._preBattleSurpriseRelScreenPositionOffset.z);
            _enemy.transform.eulerAngles = new Vector3(0 + _enemy._preBattleSurpriseRotationOffset.x,
                200 + _enemy._preBattleSurpriseRotationOffset.y,
                0 + _enemy._preBattleSurpriseRotationOffset.z);
        }
        else
        {
            _enemy.transform.FindChild("model").GetComponent<Animation>().Play("idle");
            _enemy.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(
                new Vector2(1.5f + _enemy._preBattleRelScreenPositionOffset.x, .25f + _enemy._preBattleRelScreenPositionOffset.y),
                10.5f + _enemy._preBattleRelScreenPositionOffset.z);
            _enemy.transform.eulerAngles = new Vector3(0 + _enemy._preBattleRotationOffset.x,
                200 + _enemy._preBattleRotationOffset.y,
                0 + _enemy._preBattleRotationOffset.z);
        }

        // The player pane slides from x -.5 to .22 and the enemy pane from 1.5 to .78. The
        // remaining arguments are the same for both.
        _playerPane.InitializeSlider(new Vector2(-.5f, .3f), new Vector2(.22f, .3f), .5f, 0, 1.5f, false);
        _enemyPane.InitializeSlider(new Vector2(1.5f, .3f), new Vector2(.78f, .3f), .5f, 0, 1.5f, false);
        // Reparenting the characters under the panes makes them move with the slide. This is why
        // every exit path must restore the player's parent.
        _enemy.transform.parent = _enemyPane.transform;
        
        player.transform.parent = _playerPane.transform;
        
        _enemyPane.transform.parent = this.transform;
        _playerPane.transform.parent = this.transform;
        // Starts the slide-in. Update shows the vs icon once the enemy pane stops sliding.
        _enemyPane.StartSlide(false);
        _playerPane.StartSlide(false);
    }

    protected override void DoShow()
    {
        // Keeps the vs icon hidden until the slide-in ends, when Update shows it.
        _vsIcon.Hide();
        CharacterCombatController enemyController = _enemy.GetComponent<CharacterCombatController>();
        if (enemyController._isBeingSurprised)
        {
            _surpriseText.Show();
        }
        else
        {
            _surpriseText.Hide();
        }
        // The resource panel is hidden in the fight view. turnOnBargains and the Change Weapon
        // button show it again.
        ResourcePanel.GetInstance().Hide();

        //make sure you can't click on the boast button if health is high enough
        if (GameManager.GetCurrentPlayer().GetHealth() > 16f)
        {
            _disabledOverlay.Hide();
            _disabledOverlay.SetCanBeHit(false);
        }

        //turn off the bargains
        UpdateWeaponIcons();
        // The screen always opens in the fight view, with the bargain container hidden.
        turnOffBargains();
    }

    /// <summary>
    /// Matches the weapon icons and the "use" text to the equipped weapon's class. Single classes
    /// show one icon and hide the second. The three mixed classes show both icons, at x positions
    /// that differ for each pair. A class that matches no case keeps the class-name textures set at
    /// the top and the icons' current positions and visibility.
    /// </summary>
    public void UpdateWeaponIcons()
    {
        //display player's current weapon type 
        WeaponData playerCurrentWeapon = GameManager.GetCurrentPlayer().GetEquippedItem(MountLocation.Weapons).GetComponent<WeaponData>();
        _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/" + playerCurrentWeapon.GetCharacterClass().ToString());
        _playerWeapon2.SetTexture("UITextures/CircleOfWeapons/" + playerCurrentWeapon.GetCharacterClass().ToString());
        switch (playerCurrentWeapon.GetCharacterClass())
        {
            case CharacterClass.Sword:
                _useText.SetText("Slice");
                _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/Sword");
                _playerWeapon1.SetRelativeScreenPosition(new Vector2(.25f, .1f), 6.1f);
                _playerWeapon2.Hide();
                break;

            case CharacterClass.Spear:
                _useText.SetText("Tap");
                _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/Spear");
                _playerWeapon1.SetRelativeScreenPosition(new Vector2(.24f, .1f), 6.1f);
                _playerWeapon2.Hide();
                break;

            case CharacterClass.Mage:
                _useText.SetText("Charge");
                _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/Mage");
                _playerWeapon1.SetRelativeScreenPosition(new Vector2(.265f, .1f), 6.1f);
                _playerWeapon2.Hide();
                break;
            case CharacterClass.SpearSword:
                _useText.SetText("Tap      /Slice");
                _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/Sword");
                _playerWeapon1.SetRelativeScreenPosition(new Vector2(.3f, .1f), 6.1f);
                _playerWeapon2.SetTexture("UITextures/CircleOfWeapons/Spear");
                _playerWeapon2.SetRelativeScreenPosition(new Vector2(.185f, .1f), 6.1f);
                _playerWeapon2.Show();
                break;

            case CharacterClass.MageSword:
                _useText.SetText("Charge      /Slice");
                _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/Sword");
                _playerWeapon1.SetRelativeScreenPosition(new Vector2(.32f, .1f), 6.1f);
                _playerWeapon2.SetTexture("UITextures/CircleOfWeapons/Mage");
                _playerWeapon2.SetRelativeScreenPosition(new Vector2(.21f, .1f), 6.1f);
                _playerWeapon2.Show();
                break;

            case CharacterClass.MageSpear:
                _useText.SetText("Charge      /Tap");
                _playerWeapon1.SetTexture("UITextures/CircleOfWeapons/Spear");
                _playerWeapon1.SetRelativeScreenPosition(new Vector2(.315f, .1f), 6.1f);
                _playerWeapon2.SetTexture("UITextures/CircleOfWeapons/Mage");
                _playerWeapon2.SetRelativeScreenPosition(new Vector2(.215f, .1f), 6.1f);
                _playerWeapon2.Show();
                break;
        }
    }

    public void Update()
    {
        // Does nothing until the enemy pane exists. After that, the vs icon appears the first time
        // the pane is found not sliding and the icon is still hidden.
        if (_enemyPane != null)
        {
            if (!_vsIcon.IsShowing() && !_enemyPane.IsSliding())
            {
                _vsIcon.Show();
            }
        }

        //make sure you can't click on the boast button if health is high enough
        if (GameManager.GetCurrentPlayer().GetHealth() > 16f)
        {
            _disabledOverlay.Hide();
            _disabledOverlay.SetCanBeHit(false);
        }
    }

    /// <summary>
    /// Handles button clicks, the friend picker's answer and the closing animations. It returns
    /// true for every event.
    /// </summary>
    public bool HandleUIEvent(UIEvent e)
    {
        
        if (e.GetEventType() == UIEventType.ButtonClicked)
        {
            if (e.GetSource() == _fightButton)
            {
                // Fight hides the choices, fades the overlay again, and registers this screen on
                // the swords and both panes. Their three AnimationFinished events are counted
                // further down before the fight begins.
                _fightComponents.Hide();
                //turn on battle screen overlay
                FadeIconEffect effect = _overlay.gameObject.AddComponent<FadeIconEffect>();
                effect._fadeTime = .5f;
                effect._destroyWhenFinished = false;
                GameStateManager.GetInstance().removeSwords();
                GameStateManager.GetInstance().getSwords().AddListener(this);
                _playerPane.AddListener(this);
                _enemyPane.AddListener(this);
                // Finishes the slide on both panes. Each pane, and the swords, then report
                // AnimationFinished to this listener.
                _playerPane.FinishSlide(false);
                _enemyPane.FinishSlide(false);
            }
            else if(e.GetSource() == _fleeButton)
            {
                //Player flees Enemy!
                var player = GameManager.GetCurrentPlayer();
                // The player must leave the pane before this object is destroyed, or it would be
                // destroyed with the screen.
                player.transform.parent = _originalPlayerParent;
                _enemy.fleeFight();
                Destroy(gameObject);          
                HomePanel.GetInstance().Show();
            }
            else if (e.GetSource() == _bargainButton)
            {
                turnOnBargains();
            }
            else if (e.GetSource() == _equipButton)
            {
                List<MountLocation> types = new List<MountLocation>();
                types.Add(MountLocation.Shields);
                types.Add(MountLocation.Weapons);
                CustomizationSlider slider = createSlider(types);
                slider._screenCameFrom = this;
                _surpriseText.Hide();
                ResourcePanel.GetInstance().Show();
                _enemyStats.Hide();
            }
            else if (e.GetSource() == _goldBargainButton)
            {
                // If the player has fewer items than the cost, the click does nothing and the
                // screen stays open. For example, a cost of 50 with 40 gold leaves everything as
                // it is.
                if (_goldBargainCost <= GameManager.GetCurrentPlayer().GetItemCount(ItemType.Gold))
                {
                    var savePlayer = GameManager.GetCurrentPlayer();
                    savePlayer.transform.parent = _originalPlayerParent;
                    // The player is reparented and charged before the enemy is told about the
                    // bargain and the screen is destroyed. Crystal follows the same order below.
                    savePlayer.DecrementItem(ItemType.Gold, _goldBargainCost);
                    _enemy.bargainEnemy();
                    Destroy(gameObject);
                }
            }
            else if (e.GetSource() == _crystalBargainButton)
            {
                if (_crystalBargainCost <= GameManager.GetCurrentPlayer().GetItemCount(ItemType.Crystal))
                {
                    var savePlayer = GameManager.GetCurrentPlayer();
                    savePlayer.transform.parent = _originalPlayerParent;
                    savePlayer.DecrementItem(ItemType.Crystal, _crystalBargainCost);
                    _enemy.bargainEnemy();
                    Destroy(gameObject);
                }
            }
            else if (e.GetSource() == _friendBargainButton)
            {
                // Opens the friend picker with this screen as its listener. The answer comes back
                // as a MessageBoxAnswered event, handled below.
                SpendAFriend spendAFriend = SpendAFriend.CreateSpendAFriend();
                spendAFriend.AddListener(this);
            }
            else if (e.GetSource() == _backButton)
            {
                // Sends the "cancelbargain" content request, then returns to the fight view.
                PlayHavenManager.instance.ContentRequest("cancelbargain");
                turnOffBargains();
            }
        }
        else if (e.GetEventType() == UIEventType.MessageBoxAnswered)
        {
            var player = GameManager.GetCurrentPlayer();
            player.transform.parent = _originalPlayerParent;
            // The event's object is treated as the chosen SocialUser. It is passed to the bargain
            // and marked as used for one day.
            player.BargainEnemyWithFriend(_enemy.gameObject.GetComponent<CharacterData>(), (SocialUser)e.GetObject());
            PartyManager.GetInstance().UseAFriend((SocialUser)e.GetObject(), TimeSpan.FromDays(1));
            _enemy.bargainEnemy();

            DestroyElement();
        }
        else if (e.GetEventType() == UIEventType.AnimationFinished || e.GetEventType() == UIEventType.MessageBoxAnswered)
        {
            // Only counts finished animations from the two panes and the swords, which this screen
            // registered as a listener on only after Fight was pressed.
            if (e.GetSource() == _playerPane || e.GetSource() == _enemyPane || e.GetSource() == GameStateManager.GetInstance().getSwords())
            {
                _finishClosingCount++;
                if (_finishClosingCount >= 3)
                {
                    // On the third event the screen stops listening to the swords and returns the
                    // player to its old parent at local position zero. It then starts the fight
                    // and destroys the screen.
                    GameStateManager.GetInstance().getSwords().RemoveListener(this);
                    GameManager.GetCurrentPlayer().transform.parent = _originalPlayerParent;
                    GameManager.GetCurrentPlayer().transform.localPosition = Vector3.zero;
                    _enemy.startFight();
                    DestroyElement();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Switches to the bargain view. The bargain container is shown, and the fight buttons, their
    /// labels, the heart, the enemy panel and the surprise text are hidden one by one. The resource
    /// panel is shown so the player can see what they can spend.
    /// </summary>
    public void turnOnBargains()
    {
        _bargainComponents.Show();
        _enemyStats.Hide();
        ResourcePanel.GetInstance().Show();
        _fightButton.Hide();
        _fleeButton.Hide();
        _equipButton.Hide();
        _bargainButton.Hide();
        _fightText.Hide();
        _fleeText.Hide();
        _fleePenaltyText.Hide();
        _heartIcon.Hide();
        _surpriseText.Hide();
    }

    /// <summary>
    /// Returns to the fight view. The surprise text is shown again only for a surprised enemy and
    /// is otherwise left as it was.
    /// </summary>
    public void turnOffBargains()
    {
        _bargainComponents.Hide();
        _enemyStats.Show();
        ResourcePanel.GetInstance().Hide();
        _fightButton.Show();
        _fleeButton.Show();
        _equipButton.Show();
        _bargainButton.Show();
        _fightText.Show();
        _fleeText.Show();
        _fleePenaltyText.Show();
        _heartIcon.Show();
        CharacterCombatController enemyController = _enemy.GetComponent<CharacterCombatController>();
        if (enemyController._isBeingSurprised)
        {
            _surpriseText.Show();
        }
    }

    public void Init()
    {
    }

    /// <summary>
    /// Collects all store items of each requested mount location, in the order the locations are
    /// given. It then builds a customization slider from them, starting at relative x 1.5, and
    /// shows it.
    /// </summary>
    private CustomizationSlider createSlider(List<MountLocation> types)
    {
        var items = new List<UnlockableItem>();

        foreach (var type in types)
        {
            var itemList = ItemStoreDataBase.getInstance().getItemsOfType(type);
            foreach (var item in itemList)
            {
                items.Add(item);
            }
        }
        var slider = CustomizationSlider.CreateSlider(items);
        // The pane keeps its own level, as in CustomizationMenu: at level 1 its buttons were sorted
        // behind the pane itself, which then took every tap.
        slider.SetRelativeScreenPosition(new Vector2(1.5f, 0.5f));
        slider.Show();

        return slider;
    }

    /// <summary>
    /// Runs after a weapon change. The player is put back under its original parent while the
    /// combat tutorial check runs. During the tutorial the enemy returns to the maze and the screen
    /// is destroyed. Otherwise the player goes back under the pane parent it had before this method
    /// and the fight view returns.
    /// </summary>
    public void EquippingFinished()
    {
        PlayerData player = GameManager.GetCurrentPlayer();
        // The pane parent is saved before the reparent below, so it can be restored when there is
        // no tutorial.
        Transform paneParent = GameManager.GetCurrentPlayer().transform.parent;
        GameManager.GetCurrentPlayer().transform.parent = _originalPlayerParent;
        //if this is the battle tutorial, send them back to maze
        Tutorial tut = player.CheckCombatTutorial();
        if (tut != null)
        {
            _enemy.goBackToMaze();
            DestroyElement();
            return;
        }
        GameManager.GetCurrentPlayer().transform.parent = paneParent;
        turnOffBargains();
    }

    /// <summary>
    /// Builds the screen on a new GameObject. The enemy is assigned before Initialize because
    /// InitializeElement reads it for the bargain costs and the enemy panel. The screen is then
    /// shown and the home panel hidden.
    /// </summary>
    public static PreBattleScreen CreatePreBattleScreen(EngageEnemy enemy)
    {
        GameObject container = new GameObject("PreBattleScreen");
        PreBattleScreen c = (PreBattleScreen)container.AddComponent(typeof(PreBattleScreen));
        c._enemy = enemy;
        c.Initialize();
        c.Show();
        HomePanel hp = HomePanel.GetInstance();
        hp.Hide();
        return c;
    }

}
