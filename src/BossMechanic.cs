/*
 * Runs a boss fight as a combat mechanic in which cutscenes loaded from the corridor gate the
 * action. UpdateCombat hands attacks to the player or the boss, and AttackWithCharacter builds a
 * hotspot container and a set of cloned hit controllers for the chosen ability. HandleCombatEvent
 * then reacts to the events those objects raise: hits, misses, completion and damage. Ending an
 * attack is split in two: FinishAttack only sets _stoppingAttack, and the next UpdateCombat calls
 * StopCurrentAttack to destroy the attack's objects, start the pause between attacks and possibly
 * begin a boss transformation. LoadPlayer has to run before LoadCorridor, because playing the
 * intro reads the player's camera.
 */
using UnityEngine;

public class BossMechanic : CombatMechanic, ICombatHandler, ICutsceneHandler, IGestureHandler
{
    /// <summary>
    /// Multipliers on player damage, picked by shapeSpecs.difficulty minus one with the index
    /// capped at 4. For example, difficulty 3 reads index 2, giving 1.25.
    /// </summary>
    public static float[] RAGE_LEVELS = { 0.75f, 1.0f, 1.25f, 1.5f, 2.0f };

    private PlayerCombatController _player;
    private BossCombatController _enemy;

    /// <summary>
    /// _currentAttack supplies the hotspot shape and hit controller. When a shield replaces the
    /// chosen ability, that chosen ability moves to _secondaryAttack, which then drives the
    /// animation, action, condition and fire.
    /// </summary>
    private Ability _currentAttack;
    private Ability _secondaryAttack;
    private CharacterCombatController _currentAttacker;
    private CharacterCombatController _currentDefender;
    /// <summary>
    /// _attackBeingMade stays true from AttackWithCharacter until StopCurrentAttack.
    /// _stoppingAttack marks a teardown that is deferred to the next UpdateCombat.
    /// </summary>
    private bool _attackBeingMade;
    private bool _stoppingAttack;
    /// <summary>
    /// Length of the pause after each stopped attack before cooldowns advance again, compared
    /// against differences in Time.time.
    /// </summary>
    public float _minTimeBetweenAttacks;
    /// <summary>
    /// The time of the last countdown step. UpdateCombat subtracts the time since this mark from
    /// _timeUntilAttackCanBeMade and then moves the mark forward.
    /// </summary>
    private float _timeAttackStopped;
    private float _timeUntilAttackCanBeMade;
    /// <summary>
    /// One cloned hit controller per allowed finger. The list must be empty when a new attack
    /// begins, and RemoveHotspots clears it.
    /// </summary>
    private System.Collections.Generic.List<IHotspotHitController> _hitControllers;
    private HotspotContainer _hotspotContainer;
    /// <summary>
    /// Reused across attacks. Every attack overwrites its critical chance, difficulty and hit type.
    /// </summary>
    private HotspotShapeSpecs shapeSpecs;

    private HotspotLevel _lastHitspotHit;
    private CutscenePlayer _cutscenePlayer;

    /// <summary>
    /// Transformation index read from the boss after it transforms. It forms the names of cutscenes
    /// and target tags.
    /// </summary>
    private int _currentTransformation;
    /// <summary>
    /// Multiplies the final damage. Each attack resets it to 1, and GestureStopped lowers it.
    /// </summary>
    private float _stoppedDamageModifier;

    void Start()
    {
    }

    /// <summary>
    /// A boss fight always counts as engaged.
    /// </summary>
    public override bool IsCombatEngaged()
    {
        return true;
    }

    /// <summary>
    /// Resets the per-fight attack state. The player and the cutscene player are kept as they are.
    /// </summary>
    override public void InitializeForCombat()
    {
        InitializeSubject();

        _enemy = null;

        _lastHitspotHit = HotspotLevel.None;

        _currentAttack = null;
        _attackBeingMade = false;
        _stoppingAttack = false;
        _timeUntilAttackCanBeMade = 0f;

        // A fresh ScriptableObject that carries the specs into each hotspot shape extraction.
        shapeSpecs = ScriptableObject.CreateInstance<HotspotShapeSpecs>();

        _hitControllers = new System.Collections.Generic.List<IHotspotHitController>();
        _hotspotContainer = null;
    }

    /// <summary>
    /// Builds the cutscene player from the corridor's object and registers this mechanic so
    /// HandleCutsceneEvent receives its events.
    /// </summary>
    override public void LoadCorridor(CombatCorridor corridor)
    {
        _cutscenePlayer = CutscenePlayer.CreateCutscenePlayer();
        _cutscenePlayer.LoadCutscenes(corridor.gameObject);
        _cutscenePlayer.AddListenerImmediate(this);

        // While the intro plays, the combat camera is off. NonCombatUpdate turns it back on when
        // the cutscene finishes.
        if (_cutscenePlayer.PlayCutscene("Intro"))
        {
            _player.GetCombatCamera().enabled = false;
        }
    }

    override public void FinishCombat()
    {
        if (GestureManager.Exists())
        {
            GestureManager.GetInstance().RemoveGestureListener("Flick", this);
        }

        StopCurrentAttack();
    }

    /// <summary>
    /// A null player is logged and ignored, which leaves any earlier player in place.
    /// </summary>
    override public void LoadPlayer(PlayerCombatController p)
    {
        if (p == null)
        {
            Debug.LogError("Player combat controller is null");
            return;
        }
        _player = p;
        // Flags the player as fighting a boss.
        _player.SetFightingBoss(true);
    }

    override public void LoadEnemy(CharacterCombatController e)
    {
        if (e == null)
        {
            Debug.LogError("Enemy combat controller is null");
            return;
        }

        // The enemy must be a BossCombatController, otherwise the cast throws. It starts with its
        // fire hidden at a fixed spot in front of the origin.
        _enemy = (BossCombatController)e;
        _enemy.HideFire();
        _enemy.gameObject.transform.position = new Vector3(0.0f, 0.0f, -7.0f);
    }

    override public bool CanStart()
    {
        // Combat cannot start while the intro is playing. LoadCorridor must already have created
        // _cutscenePlayer.
        return !(_cutscenePlayer.IsPlaying("Intro"));
    }

    /// <summary>
    /// Once a cutscene finishes, the player is placed so the combat camera takes over where the
    /// cutscene camera stopped.
    /// </summary>
    override public void NonCombatUpdate()
    {
        if (_cutscenePlayer != null && _cutscenePlayer.IsPlaying())
        {
            if (_cutscenePlayer.IsFinishedPlaying())
            {
                Camera cutsceneCam = _cutscenePlayer.GetCutsceneCamera();
                Camera playerCam = _player.GetCombatCamera();

                //Player Must end up at the player cutscenes transform
                _player.transform.eulerAngles = cutsceneCam.transform.eulerAngles;
                // The offset is the combat camera's position relative to the player. For example,
                // a camera 1.5 above the player and a cutscene camera ending at y 3 put the player
                // at y 1.5.
                Vector3 offset = playerCam.transform.position - _player.transform.position;
                _player.transform.position = (cutsceneCam.transform.position - offset);

                playerCam.enabled = true;
            }
        }

    }

    // Update is called once per frame
    override public void UpdateCombat()
    {
        // Lets the container notice hotspots that have been destroyed.
        if (_hotspotContainer != null)
        {
            _hotspotContainer.CheckForDeletedHotspots();
        }

        // During an attack, the only work done here is the deferred teardown that FinishAttack
        // requested.
        if (_attackBeingMade)
        {
            if (_stoppingAttack)
            {
                StopCurrentAttack();
                _stoppingAttack = false;
            }
        }
        else //Attack not being made
        {
            // The attack logic halts while any cutscene plays. _timeAttackStopped is not advanced
            // meanwhile, so when the countdown resumes, the time spent in the cutscene is
            // subtracted as well.
            if (!_cutscenePlayer.IsPlaying())
            {
                //Manage attack logic
                if (_timeUntilAttackCanBeMade > 0)
                {
                    float time = Time.time;
                    _timeUntilAttackCanBeMade -= (time - _timeAttackStopped);
                    _timeAttackStopped = time;
                }
                else
                {
                    //Update cooldown timer
                    if (!_player.CanAttack())
                    {
                        _player.AddCooldown(Time.deltaTime);
                    }

                    // The player's attack takes priority. The event is broadcast to listeners
                    // first and then handled here, which calls AttackWithCharacter for the player.
                    if (_player.CanAttack())
                    {
                        GameCombatEvent playerAttack = CombatSystem.GetInstance().GetNextCombatEvent();
                        playerAttack.Init(CombatEventType.PlayerAttackInitiated);
                        NotifyListeners(playerAttack, true);
                        HandleCombatEvent(playerAttack);
                    }
                    // The boss's cooldown always advances, but the boss attacks only if the player
                    // did not start an attack this frame.
                    _enemy.AddCooldown(Time.deltaTime);

                    if (!_attackBeingMade && _enemy.CanAttack())
                    {
                        AttackWithCharacter(_enemy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets up a single attack and returns false if the character, its attack selector or the
    /// resulting ability is missing. It picks the ability, swaps in a shield where needed and plays
    /// the animation. It then builds hotspots, links the action and condition, clones hit
    /// controllers, and for a defendable boss attack adds dodge input.
    /// </summary>
    override public bool AttackWithCharacter(CharacterCombatController character, Ability forcedAttack = null)
    {
        InitializeSubject();

        // Damage starts unreduced for every attack.
        _stoppedDamageModifier = 1f;

        if (character == null)
        {
            Debug.LogError("Character is null");
            return false;
        }

        IAttackBehavior selector = character._attackBehavior;
        if (selector == null)
        {
            Debug.LogError("No attack selector");
            return false;
        }

        _currentAttacker = character;

        CombatAction action = null;
        CombatCondition condition = null;

        _secondaryAttack = null;
        if (forcedAttack == null)
        {
            _currentAttack = selector.GetAbility(character);
            // The ability is parented under this mechanic, and StopCurrentAttack destroys it.
            _currentAttack.gameObject.transform.parent = this.transform;

            bool hasShield = _player.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Shield);
            // A shield is used when the ability demands one, or when the boss attacks while the
            // player can defend and owns the Shield passive. With the passive, the player's first
            // active ability becomes the hotspot source. Without it, a basic shield prefab is
            // instantiated.
            if (_currentAttack._mustShield ||
                (!IsPlayerAttacking() && _player.CanDefend() && hasShield))
            {
                if (hasShield)
                {
                    _secondaryAttack = _currentAttack;
                    _currentAttack = _player.GetCharacterData().GetActiveAbility(0);
                    _currentAttack.gameObject.transform.parent = this.transform;
                }
                else
                {
                    _secondaryAttack = _currentAttack;
                    GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("Abilities/PlayerAttacks/BasicShieldAbility", typeof(GameObject)));
                    _currentAttack = obj.GetComponent<Ability>();

                    _currentAttack.gameObject.transform.parent = this.transform;
                }
            }
        }
        else
        {
            // A forced ability, such as the boss-target attack from StopCurrentAttack, skips
            // selection and the shield swap.
            _currentAttack = forcedAttack;
            _currentAttack.transform.parent = this.transform;
        }

        if (_currentAttack == null)
        {
            Debug.LogError("No attack ability");
            return false;
        }

        // The ability the attacker actually performs: the original choice when a shield was
        // swapped in, otherwise _currentAttack.
        Ability playingAbility = _secondaryAttack;
        if (playingAbility == null)
        {
            playingAbility = _currentAttack;
        }
        // The animation plays only if it is named and the animator has a state by that name.
        // Afterward it returns to "idle".
        if (playingAbility._animationToPlay != null &&
            playingAbility._animationToPlay != string.Empty &&
            character.GetAnimator() != null &&
            character.GetAnimator()[playingAbility._animationToPlay] != null)
        {
            character.GetAnimator().CrossFade(playingAbility._animationToPlay);
            character.GetAnimator().CrossFadeQueued("idle");
        }

        action = playingAbility.gameObject.GetComponent<CombatAction>();
        condition = playingAbility.gameObject.GetComponent<CombatCondition>();

        // The defender is always the other side. _currentAttacker was set above, so
        // IsPlayerAttacking is already accurate here.
        if (IsPlayerAttacking())
        {
            _currentDefender = _enemy;
        }
        else
        {
            _currentDefender = _player;

            // Boss abilities must be BossAbility for this cast. Fire shown here is hidden again in
            // StopCurrentAttack.
            BossAbility bossAbility = (BossAbility)playingAbility;
            if (bossAbility._playFire)
            {
                _enemy.PlayFire();
            }
        }

        _attackBeingMade = true;

        // Resets the cooldown, so the next attack by this character needs a full cooldown again.
        character.ResetAttackCooldown();

        _lastHitspotHit = HotspotLevel.None;

        shapeSpecs.chanceOfCritical = 0f;

        shapeSpecs.difficulty = 0;
        // Critical chance follows the player's rage level. Difficulty is the player's spree,
        // capped at CombatSystem.GetMaxSprees(). For example, a spree of 7 with a cap of 5 gives
        // difficulty 5, which later selects RAGE_LEVELS index 4.
        shapeSpecs.chanceOfCritical = _player.GetRageLevel();
        int numberOfSprees = _player.GetSpree();
        if (numberOfSprees > CombatSystem.GetMaxSprees())
        {
            numberOfSprees = CombatSystem.GetMaxSprees();
        }
        shapeSpecs.difficulty = numberOfSprees;

        // The controller template on _currentAttack is cloned below, and its hit type selects the
        // damage multiplier in TookDamage.
        IHotspotHitController hitController = _currentAttack.gameObject.GetComponent<IHotspotHitController>();
        shapeSpecs.hitType = hitController.GetHitType();

        if (_hitControllers.Count > 0)
        {
            Debug.LogError("Hit controllers wasn't properly released");
        }

        // Hotspots are extracted from the ability's shape only when the player attacks or can
        // defend. Otherwise a bare HotspotContainer component is added so the listener wiring
        // below still has a container.
        if (IsPlayerAttacking() || _player.CanDefend())
        {
            IHotspotShape hotspotShape = _currentAttack.gameObject.GetComponent<IHotspotShape>();
            _hotspotContainer = hotspotShape.ExtractHotspotShape(_player, _enemy, shapeSpecs);
        }
        else
        {
            _hotspotContainer = this.gameObject.AddComponent<HotspotContainer>();
        }
        _hotspotContainer.InitializeSubject();
        // Container events such as HitHotspot and AllSpotsHit arrive in HandleCombatEvent.
        _hotspotContainer.AddListener(this);
        // The action learns both combatants and reports back to this mechanic.
        if (action)
        {
            action.Init();
            action.InitializeSubject();
            action.SetCombatants(_currentAttacker, _currentDefender);
            action.AddListener(this);
        }

        // The condition listens to the container, this mechanic and each hit controller, and fires
        // the action when one exists.
        if (condition)
        {
            condition.Init();
            _hotspotContainer.AddListener(condition);
            AddListener(condition);

            if (action)
            {
                condition.SetActionToFire(action);
            }
        }

        if (_hitControllers.Count > 0)
        {
            Debug.LogError("Hit controllers not properly cleared out");
        }

        // Controller count is the input's allowed fingers, capped by the template's maximum when
        // that is positive, and at least 1. For example, 3 fingers with a maximum of 2 gives 2,
        // while a maximum of 0 keeps 3.
        int numberOfHitControllers = InputManager.GetInstance().GetInput().GetNumberFingersAllowed();
        if (hitController.GetMaxFingers() > 0)
        {
            numberOfHitControllers = Mathf.Min(hitController.GetMaxFingers(), InputManager.GetInstance().GetInput().GetNumberFingersAllowed());
        }
        if (numberOfHitControllers <= 0)
        {
            numberOfHitControllers = 1;
        }
        for (int i = 0; i < numberOfHitControllers; i++)
        {
            // Each clone receives its finger index. Only the clone with index 0 calls
            // SetupAllowedTime. Each clone listens to input and reports to this mechanic and to
            // the condition.
            IHotspotHitController newController = (IHotspotHitController)GameObject.Instantiate(hitController);
            newController.transform.parent = this.transform;
            newController.Setup(character, _hotspotContainer, i);
            if (i == 0)
            {
                newController.SetupAllowedTime();
            }
            newController.Init();

            InputManager.GetInstance().GetInput().AddListener(newController);
            newController.AddListener(this);

            if (condition)
            {
                newController.AddListener(condition);
            }

            _hitControllers.Add(newController);
        }

        //Oh, I have no other choice than to make this a special case
        if (!IsPlayerAttacking() &&
            _player.CanDefend())
        {
            bool hasDodge = _player.GetCharacterData().HasAbilityOfType(PassiveAbilityType.Dodge);
            if (playingAbility._mustDodge ||
                (hasDodge))
            {
                // Flick gestures reach HandleGestureEvent. The arrow effects sit 2 units to either
                // side, 1 up and 5 ahead in the player's space. They are parented to the attack's
                // object, so they are destroyed along with it.
                GestureManager.GetInstance().AddGestureListener("Flick", this);
                GameObject leftObj = (GameObject)GameObject.Instantiate(AssetLoader.Load("Effects/dodge/dodge_arrows_l", typeof(GameObject)));
                GameObject rightObj = (GameObject)GameObject.Instantiate(AssetLoader.Load("Effects/dodge/dodge_arrows_r", typeof(GameObject)));

                leftObj.transform.parent = _currentAttack.gameObject.transform;
                rightObj.transform.parent = _currentAttack.gameObject.transform;

                leftObj.transform.position = _player.transform.TransformPoint(new Vector3(-2, 1, 5));
                rightObj.transform.position = _player.transform.TransformPoint(new Vector3(2, 1, 5));
            }
        }

        return true;
    }

    private void DisableHotspots()
    {
        _hotspotContainer.DisableHotspots();
    }

    /// <summary>
    /// Tears down what AttackWithCharacter built. It destroys every hit controller and detaches it
    /// from input, then deletes the container's hotspots and drops the container.
    /// </summary>
    private void RemoveHotspots()
    {
        //Clean out all hit controllers
        foreach (IHotspotHitController hitController in _hitControllers)
        {
            InputManager.GetInstance().GetInput().RemoveListener(hitController);
            GameObject.Destroy(hitController.gameObject);
        }

        // An empty list is the state AttackWithCharacter checks for.
        _hitControllers.Clear();

        if (_hotspotContainer != null)
        {
            _hotspotContainer.DeleteHotspots();
            _hotspotContainer.InitializeSubject();
            _hotspotContainer = null;
        }
    }

    /*
     * Let current attack play out for its entire duration
     */
    override protected void StopCurrentAttack()
    {
        if (!_attackBeingMade)
        {
            return;
        }

        InitializeSubject();

        if (!IsPlayerAttacking())
        {
            _enemy.HideFire();
        }

        // Hotspots and controllers are removed before the ability objects are destroyed.
        RemoveHotspots();

        //Clean out all data
        GameObject.Destroy(_currentAttack.gameObject);
        _currentAttack = null;

        if (_secondaryAttack != null)
        {
            GameObject.Destroy(_secondaryAttack.gameObject);
        }
        _secondaryAttack = null;
        // Clearing this before the transformation branch lets the forced attack below start as a
        // fresh attack.
        _attackBeingMade = false;

        _timeAttackStopped = Time.time;
        // Starts the pause that UpdateCombat counts down.
        _timeUntilAttackCanBeMade = _minTimeBetweenAttacks;

        _player.ResetAttackData();
        _enemy.ResetAttackData();

        // A transformation starts only when no cutscene is playing. For example, transformation 2
        // plays "Transformation2" and targets the object tagged "BossTarget2". That target's
        // ability to remove is passed to HitBossTarget, and the player is then forced into the
        // target attack.
        if (!_cutscenePlayer.IsPlaying() && _enemy.CanTransform())
        {
            _enemy.DoTransformation();
            _currentTransformation = _enemy.GetCurrentTransformation();
            _cutscenePlayer.PlayCutscene("Transformation" + _currentTransformation);

            _player.GetCombatCamera().enabled = false;

            GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("Abilities/BossAttacks/BossTargetAttack", typeof(GameObject)));

            Ability targetAttack = obj.GetComponent<Ability>();
            BossItemShape bossItem = targetAttack.GetComponent<BossItemShape>();
            bossItem._itemTag = "BossTarget" + _currentTransformation;

            GameObject itemObj = GameObject.FindGameObjectWithTag(bossItem._itemTag);
            BossTarget target = itemObj.GetComponent<BossTarget>();
            HitBossTarget hitBossTarget = obj.GetComponent<HitBossTarget>();
            hitBossTarget._abilityToRemove = target._abilToRemove;

            AttackWithCharacter(_player, targetAttack);
        }
    }

    /*
     * Return true if player is currently attacking, false otherwise
     */
    public bool IsPlayerAttacking()
    {
        // Compares references, so it is false when no attacker has been set.
        return (_currentAttacker == _player);
    }

    /// <summary>
    /// Stops the controllers and detaches them from input, but keeps their objects until
    /// RemoveHotspots runs.
    /// </summary>
    private void DisableHitControllers()
    {
        if (_hitControllers.Count > 0)
        {
            foreach (IHotspotHitController controller in _hitControllers)
            {
                controller.Finish();
                InputManager.GetInstance().GetInput().RemoveListener(controller);
            }
        }
    }

    /// <summary>
    /// Ends an attack without tearing it down. Input stops counting at once, and the deferred
    /// StopCurrentAttack runs on the next UpdateCombat.
    /// </summary>
    private void FinishAttack()
    {
        _stoppingAttack = true;
        if (GestureManager.Exists())
        {
            GestureManager.GetInstance().RemoveGestureListener("Flick", this);
        }
        DisableHitControllers();
    }

    #region Input Response

    /// <summary>
    /// Central reaction to events from the hotspot container, hit controllers, action and
    /// UpdateCombat. It always returns true.
    /// </summary>
    public bool HandleCombatEvent(GameCombatEvent e)
    {
        switch (e.GetEventType())
        {
            case CombatEventType.BossTargetHit:
                // At the final transformation, the stack is cleared and "Win" is pushed before the
                // target cutscene is pushed and played. When "Win" finishes, HandleCutsceneEvent
                // sets the boss's health to zero.
                if (_currentTransformation == (_enemy.GetNumberTransformations()))
                {
                    _cutscenePlayer.ClearCutsceneStack();
                    _cutscenePlayer.PushCutscene("Win");
                    _cutscenePlayer.PushAndPlayCutscene("TargetCutscene" + _currentTransformation);
                }
                else
                {
                    _cutscenePlayer.PushAndPlayCutscene("TargetCutscene" + _currentTransformation);
                }
                break;
            case CombatEventType.HitHotspot:
                _lastHitspotHit = (HotspotLevel)e.GetTarget();
                // A Bad hit ends the player's attack as blocked. During a boss attack it only
                // disables the hotspots and records a mistake by the player, and the attack runs
                // on until another event ends it.
                if (_lastHitspotHit == HotspotLevel.Bad)
                {
                    if (IsPlayerAttacking())
                    {
                        FinishAttack();
                        _currentAttacker.BeBlocked();
                    }
                    else
                    {
                        DisableHotspots();
                        _currentDefender.MakeMistake();
                    }
                }
                break;
            case CombatEventType.PlayerAttackInitiated:
                AttackWithCharacter(_player);
                break;
            // Completing every spot blocks a boss attack or counts a player success. Either way,
            // GestureCompleted is broadcast and the attack finishes.
            case CombatEventType.AllSpotsHit:
                bool damageable = true;
                if (_currentAttacker != _player)
                {
                    _currentAttacker.BeBlocked();
                    _currentDefender.Block();
                }
                else
                {
                    _player.AddSuccess();
                }

                if (damageable)
                {
                    GameCombatEvent gestureEndAllEvent = CombatSystem.GetInstance().GetNextCombatEvent();
                    gestureEndAllEvent.Init(CombatEventType.GestureCompleted);
                    NotifyListeners(gestureEndAllEvent, true);
                    FinishAttack();
                }
                break;
            case CombatEventType.GestureStopped:
                // The event carries the stopped fraction. For example, 0.4 leaves a modifier of
                // 0.6, which cuts damage by 40 percent.
                float percent = ((float)e.GetObject());
                _stoppedDamageModifier = 1f - percent;
                break;
            case CombatEventType.TookDamage:
                if (_stoppedDamageModifier != 1f)
                {
                    CombatDecals.CreateShieldIcon();
                }

                // Level is always the attacker's level.
                float level = _currentAttacker.GetCharacterData().GetLevel();
                float nonWeaponDamageModifier = 0f;
                float weaponRating = 0f;
                float armorRating = 0f;
                float hitTypeMultiplier = 1f;
                PlayerData playerData = (PlayerData)_player.GetCharacterData();
                if (IsPlayerAttacking())
                {
                    nonWeaponDamageModifier = playerData.GetNonWeaponDamageModifier();
                    weaponRating = playerData.GetWeaponRating();
                    armorRating = _enemy._armorRating;

                    PassiveAbilityType t = PassiveAbilityType.SwipeDamagePercChange;
                    // Tap hits deal a quarter of a swipe and tap-and-hold deals a third. Passive
                    // percentages matching the hit type are added to the modifier.
                    switch (shapeSpecs.hitType)
                    {
                        case HitType.Swipe:
                            t = PassiveAbilityType.SwipeDamagePercChange;
                            hitTypeMultiplier = 1f;
                            break;
                        case HitType.Tap:
                            t = PassiveAbilityType.TapDamagePercChange;
                            hitTypeMultiplier = 0.25f;
                            break;
                        case HitType.TapNHold:
                            t = PassiveAbilityType.TapNHoldDamagePercChange;
                            hitTypeMultiplier = 0.33f;
                            break;
                    }

                    foreach (PassiveAbility passive in _player.GetCharacterData().GetPassiveAbilitiesOfType(t))
                    {
                        nonWeaponDamageModifier += passive._value;
                    }

                    CombatDecals.CreateRandomDamageIcon();
                }
                else
                {
                    // For the boss, this term cancels nonweapondmg below, leaving its modifier
                    // equal to weaponPercBonus.
                    nonWeaponDamageModifier = (15f - level) * 0.015f * -1f;
                    weaponRating = _enemy._weaponRating;
                    armorRating = playerData.GetArmorRating();
                }

                // Player example: level 5 gives a base of 4 and nonweapondmg of 0.15. Weapon 9
                // against armor 4 gives a bonus of 2, so a swipe's modifier is 1.15 × 2 = 2.3.
                // Difficulty 2 picks rage 1.0, for a total of 4 × 2.3 + 2 = 11.2.
                float base_dmg = 2.0f * level / 5f + 2f;
                float nonweapondmg = (15f - level) * 0.015f;
                float weaponPercBonus = (weaponRating + 1f) / (armorRating + 1f);

                float damageModifier = (nonWeaponDamageModifier + nonweapondmg + 1f) * weaponPercBonus * (hitTypeMultiplier);

                int rageLevelNumber = shapeSpecs.difficulty - 1;
                if (rageLevelNumber > 4)
                {
                    rageLevelNumber = 4;
                }
                float rageLevel = RAGE_LEVELS[rageLevelNumber];

                float totalDamage;
                if (IsPlayerAttacking())
                {
                    totalDamage = rageLevel * (base_dmg * damageModifier + 2f);
                }
                else
                {
                    totalDamage = base_dmg * damageModifier + 2f;
                }
                totalDamage *= _stoppedDamageModifier;

                //Cannot damage if 0 or less
                if (totalDamage <= 0f)
                {
                    _currentAttacker.MakeMistake();
                    _currentDefender.Block();
                    return true;
                }

                // The attacker is credited only when the defender reports that the damage was
                // taken.
                if (_currentDefender.TakeDamage(totalDamage))
                {
                    _currentAttacker.DealDamage(totalDamage);
                }
                break;
            case CombatEventType.GestureEnded:
                // An ended gesture counts against the player only when the player is attacking.
                if (IsPlayerAttacking())
                {
                    _currentAttacker.MakeMistake();
                    _currentDefender.Block();
                    FinishAttack();
                }
                break;
            case CombatEventType.ReactionTimeExpired:
            case CombatEventType.NoHotspotsLeft:
                // A timeout or running out of hotspots ends the attack and counts as a mistake on
                // a player attack. If the boss is at or past its last transformation, it is
                // reversed and the index re-read.
                FinishAttack();
                if (IsPlayerAttacking())
                {
                    _currentAttacker.MakeMistake();
                }

                if (_currentTransformation >= _enemy.GetNumberTransformations())
                {
                    _enemy.ReverseTransformation();
                    _currentTransformation = _enemy.GetCurrentTransformation();
                }
                break;
        }

        return true;
    }

    public bool HandleGestureEvent(GestureEvent e)
    {
        // Flicks count only during a boss attack the player can defend. Returning false means the
        // gesture was not handled.
        if (!_attackBeingMade ||
            IsPlayerAttacking() ||
            !_player.CanDefend())
        {
            return false;
        }

        switch (e.GetEventType())
        {
            case GestureEventType.FlickLeft:
                _player.Dodge(DodgeDirection.Left);
                return true;
            case GestureEventType.FlickRight:
                _player.Dodge(DodgeDirection.Right);
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the finish of "Win" has an effect, which is to set the boss's health to zero. It always
    /// returns false.
    /// </summary>
    public bool HandleCutsceneEvent(CutsceneEvent e)
    {
        switch (e.GetEventType())
        {
            case CutsceneEventType.CutsceneFinished:
                string cutscene = (string)e.GetObject();
                if (cutscene.Equals("Win"))
                {
                    _enemy.GetCharacterData().SetHealth(0f);
                }
                break;
        }
        return false;
    }

    #endregion
}
