using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for characters that keep health, level, items and abilities; every change is sent to
/// listeners as a CharacterEvent.
/// </summary>
public abstract class CharacterData : CharacterEventSubject
{
    /* Character Information */
    public string _characterName;
    public int _characterLevel;

    /* Health Values */
    public float _maxHealth = DEFAULT_MAX_HEALTH;
    public float _health = DEFAULT_MAX_HEALTH;

    /* Character XP & Money Stuff */
    public int _baseXP = 0;
    public int _goldReward = 0;
    /// <summary>
    /// Built in Awake with one entry per ItemType, so lookups by any enum value do not throw once
    /// Awake has run.
    /// </summary>
    public Dictionary<ItemType, int> _items;

    /* A texture of the character */
    public Texture _characterIcon;

    /* Items and Abilities */
    public List<Ability> _activeAbilities;
    public List<PassiveAbility> _passiveAbilities;

    /* Some Character Constants */
    public const float DEFAULT_MAX_HEALTH = 100f;

    /// <summary>
    /// Ability lists set in the inspector are kept; only missing ones are created. The item bag is
    /// always rebuilt from zero.
    /// </summary>
    public void Awake()
    {
        if (_activeAbilities == null)
            _activeAbilities = new List<Ability>();
        if (_passiveAbilities == null)
            _passiveAbilities = new List<PassiveAbility>();

        _items = new Dictionary<ItemType, int>();
        foreach (ItemType item in System.Enum.GetValues(typeof(ItemType)))
            _items[item] = 0;

        // The subject exists from the start, so listeners (BoastingManager, the combat panels) can
        // join a character that never went through a load.
        InitializeSubject();
        // Runs after the lists and bag exist, so overrides may read items and abilities.
        InitializeCharacter();
    }

    public virtual void InitializeCharacter()
    {
        _health = GetMaxHealth();
    }

    public void ResetForNewArea()
    {
    }

    /// <summary>
    /// A method to set the current health.
    /// </summary>
    public void SetHealth(float health)
    {
        _health = health;
        // Every SetHealth plays a revive sound and needs a CharacterSounds component on the same
        // object.
        GetComponent<CharacterSounds>().PlayRandomReviveSound();
        // A zero diff still clamps the new value into 0..max and raises HealthChanged.
        ClampHealth(0);
    }

    #region Retrive Character Data (Health, Prefab, etc)
    public float GetMaxHealth()
    {
        return _maxHealth;
    }

    public float GetHealth()
    {
        return _health;
    }

    public float GetHealthPercentage()
    {
        // This reduces to health / max, for example 25 of 100 gives 0.25. A max of zero divides by
        // zero.
        return (_maxHealth - (_maxHealth - GetHealth())) / _maxHealth;
    }

    public void SetCharacterIcon(Texture texture)
    {
        _characterIcon = texture;

        CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
        characterEvent.Init(CharacterEventType.IconChanged);
        characterEvent.SetSource(this);
        characterEvent.SetObject(texture);
        NotifyListeners(characterEvent, true);
    }
    #endregion

    #region Manage Health, XP, etc
    /// <summary>
    /// Adds diff, keeps health within 0..max and then always raises HealthChanged with the new
    /// total and the diff.
    /// </summary>
    private void ClampHealth(float diff)
    {
        this._health += diff;

        if (this._health <= 0) //died
            this._health = 0f;

        // With the god mode passive, any change leaves health at full, so the character cannot
        // die.
        if (this._health > _maxHealth || HasAbilityOfType(PassiveAbilityType.GodModeCheat)) //Don't want outta control health!
            this._health = _maxHealth;

        // Treats tiny float leftovers as exactly zero, so the death checks that compare against 0
        // still fire.
        if (_health >= -float.Epsilon && _health <= float.Epsilon) //Due to float :P
            _health = 0;

        CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
        characterEvent.Init(CharacterEventType.HealthChanged);
        characterEvent.SetSource(this);
        characterEvent.SetObject(_health);
        characterEvent.SetTarget(diff);
        NotifyListeners(characterEvent, true);
    } // object=TotalHealth, target=DifferenceAmount

    /// <summary>
    /// A method to add health to the character within the clamps.
    /// </summary>
    public void AddHealth(float amount)
    {
        float prevHealth = _health;

        ClampHealth(amount);

        // Died is raised only on the change from alive to dead, not again while already at zero.
        if (prevHealth > 0 && _health <= 0)
        {
            CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
            characterEvent.Init(CharacterEventType.Died);
            characterEvent.SetSource(this);
            NotifyListeners(characterEvent, true);
        }
    }

    /// <summary>
    /// A method to remove health from the character.
    /// </summary>
    public void RemoveHealth(float amount)
    {
        float prevHealth = _health;

        // A negative amount here heals.
        ClampHealth(-1 * amount);

        if (prevHealth > 0 && _health <= 0)
        {
            CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
            characterEvent.Init(CharacterEventType.Died);
            characterEvent.SetSource(this);
            NotifyListeners(characterEvent, true);
        }

        if (GameManager.IS_DEBUG_BUILD)
        {
            // Shows the damage number on screen in debug builds only.
            UITextElement text = UITextElement.CreateText(amount.ToString("#.#"), "GRF", 55, 100);
            text.SetRelativeScreenPosition(new Vector2(0.75f, 0.6f), 0.001f);
            FadeIconEffect fade = text.gameObject.AddComponent<FadeIconEffect>();
            fade._destroyWhenFinished = true;
            fade._fadeTime = 1f;
            text.Show();
        }
    }

    public void SetLevel(int level)
    {
        _characterLevel = level;

        CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
        characterEvent.Init(CharacterEventType.LevelChangedByXP);
        characterEvent.SetSource(this);
        characterEvent.SetObject(_characterLevel);
        NotifyListeners(characterEvent, true);
    }
    #endregion

    #region Retrieve Data
    public int GetLevel()
    {
        return _characterLevel;
    }

    public int GetNumberActiveAbilities()
    {
        return _activeAbilities.Count;
    }

    public int GetNumberPassiveAbilities()
    {
        return _passiveAbilities.Count;
    }

    /// <summary>
    /// A method for instantiating a particular active ability.
    /// WARNING! This method clones the ability at the current index and returns it as a reference.
    /// This says that you (the caller) are going to take ownership over the active ability.
    /// This is very important!
    /// </summary>
    public Ability GetActiveAbility(int index)
    {
        // A negative index passes this check and throws from the list.
        if (_activeAbilities.Count <= index)
        {
            return null;
        }
        else
        {
            Ability abil = _activeAbilities[index];
            if (abil == null)
                return null;
            // The caller owns the returned clone; the stored ability is left untouched.
            Ability newAbil = (Ability)Instantiate(abil); //Make a clone for usage.
            return newAbil;
        }
    }

    /// <summary>
    /// A method for instantiating a particular active ability by name.
    /// WARNING! This method clones the ability at the current index and returns it as a reference.
    /// This says that you (the caller) are going to take ownership over the active ability.
    /// This is very important!
    /// </summary>
    public Ability GetActiveAbility(string abilName)
    {
        for (int i = 0; i < _activeAbilities.Count; i++)
        {
            // Matches on the GameObject name, and the first match wins.
            if (_activeAbilities[i].gameObject.name == abilName)
            {
                return (Ability)Instantiate(_activeAbilities[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the shared instance, so changes to it affect this character.
    /// </summary>
    public PassiveAbility GetPassiveAbility(int index)
    {
        if (_passiveAbilities.Count <= index)
            return null;
        else
        {
            //do not clone, because we do not own this
            return _passiveAbilities[index];
        }
    }

    /// <summary>
    /// A method that returns the index of the specified item.
    /// Returns -1 if it doesn't exist.
    /// </summary>
    public int RemoveActiveAbility(Ability abil)
    {
        for (int i = 0; i < _activeAbilities.Count; i++)
        {
            if (_activeAbilities[i] == abil)
            {
                _activeAbilities.RemoveAt(i);
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A method that returns the index of the specified item.
    /// Returns -1 if it doesn't exist.
    /// </summary>
    public int RemoveActiveAbility(string abilName)
    {
        for (int i = 0; i < _activeAbilities.Count; i++)
        {
            if (_activeAbilities[i].gameObject.name == abilName)
            {
                _activeAbilities.RemoveAt(i);
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A method that returns the index of the specified item.
    /// Returns -1 if it doesn't exist.
    /// </summary>
    public int RemovePassiveAbility(PassiveAbility abil)
    {
        for (int i = 0; i < _passiveAbilities.Count; i++)
        {
            if (_passiveAbilities[i] == abil)
            {

                _passiveAbilities.RemoveAt(i);
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Removes all passive abilties of the specified type.
    /// Returns the number of abilities that were removed.
    /// </summary>
    public int RemovePassiveAbilities(PassiveAbilityType type)
    {
        // The removals work from a separate list, so the live list is never changed while it is
        // being looped over.
        List<PassiveAbility> orignialCopy = GetPassiveAbilitiesOfType(type);
        if (orignialCopy != null && orignialCopy.Count > 0)
        {
            int ct = orignialCopy.Count;
            foreach (PassiveAbility abil in orignialCopy)
			{
                this.RemovePassiveAbility(abil);
			}
            return ct;
        }
        else
            return 0;
    }

    /// <summary>
    /// This method inserts a new item into the array
    /// at the specified index.
    /// </summary>
    public void InsertActiveAbility(Ability abil, int index)
    {
        _activeAbilities.Insert(index, abil);
    }

    /// <summary>
    /// This method adds a new item to the end of the array.
    /// You can use this to insert items as well.
    /// </summary>
    public void AddActiveAbility(Ability abil)
    {
        _activeAbilities.Add(abil);
    }

    /// <summary>
    /// This method adds a new PassiveAbility to the character.
    /// The passive ability will last until the game is done.
    /// </summary>
    public void AddPassiveAbility(PassiveAbility abil)
    {
        _passiveAbilities.Add(abil);
    }
    #endregion

    #region Character Items or Collectibles
    /// <summary>
    /// A method for adding a new collectible item to the character.
    /// </summary>
    public virtual void AddCollectible(CollectibleItem item)
    {
        // Always true after Awake; the else branch only runs if the bag was filled some other way.
        if (_items.ContainsKey(item._collectibleType))
        {
            IncrementItem(item._collectibleType, item._quantity);
        }
        else
        {
            Debug.LogError("CharacterData: Added a collectible that didn't previously exist. This is a problem.");
            _items[item._collectibleType] = item._quantity;
        }

        // The picked up item object is destroyed in both branches.
        Destroy(item.gameObject);
    }

    public virtual void AddGold(int gold)
    {
        IncrementItem(ItemType.Gold, gold);
    }

    /// <summary>
    /// A method to increment the specified item.
    /// Returns the number of items now in the bag.
    /// </summary>
    public int IncrementItem(ItemType item, int quantity)
    {
        if (_items == null)
            return 0;

        // Bonus gold from passives and date events is added on top of the base quantity.
        int extraGold = 0;

        if (item == ItemType.Gold)
        {
            //Perc Boosts
            if (HasAbilityOfType(PassiveAbilityType.GoldPercIncrease))
            {
                List<PassiveAbility> goldBonusAbils = GetPassiveAbilitiesOfType(PassiveAbilityType.GoldPercIncrease);
                foreach (PassiveAbility abil in goldBonusAbils)
                {
                    // Each bonus is truncated on its own, for example 10 gold with two 0.15
                    // bonuses gives 1 + 1 = 2 extra.
                    extraGold += (int)(quantity * abil._value);
                }
            }

            // Date effects
            if (FutureEventsManager.GetInstance().IsEventActive(DateEventType.FutureDoubleGoldDay))
            {
                // The event value is parsed as a multiplier of extra gold, so 1.0 doubles the
                // amount. A value that is not a number throws.
                float doubleGold = float.Parse(FutureEventsManager.GetInstance().GetActiveEvent(DateEventType.FutureDoubleGoldDay).GetValue(), System.Globalization.CultureInfo.InvariantCulture);
                extraGold += (int)(quantity * doubleGold);
            }
			StatsTracker.GetInstance().addRemoveGold(quantity + extraGold);
        }

        // Throws if the key is missing, for example if the bag was built before a new ItemType
        // value was added.
        _items[item] += (quantity + extraGold);

        if (item == ItemType.Crystal)
        {
            // A crystal change saves the game after the count is updated.
            GameManager.GetInstance().SaveGame();
        }

        CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
        characterEvent.Init(CharacterEventType.ItemQtyChanged);
        characterEvent.SetSource(this);
        characterEvent.SetObject(item);
        characterEvent.SetTarget(quantity + extraGold);
        NotifyListeners(characterEvent, true);

        return _items[item];
    }

    /// <summary>
    /// A method to decrement an item.
    /// This will clamp to zero if it goes under is attempted.
    /// </summary>
    public int DecrementItem(ItemType item, int quantity)
    {
        if (_items == null)
            return 0;

        // Clamped at zero, but the event and the stats tracker still receive the full requested
        // quantity.
        _items[item] -= quantity;
        if (_items[item] < 0)
            _items[item] = 0;

        if (item == ItemType.Crystal)
        {
            GameManager.GetInstance().SaveGame();
        }

        if (item == ItemType.Gold)
        {
			StatsTracker.GetInstance().addRemoveGold(-quantity);
        }

        CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
        characterEvent.Init(CharacterEventType.ItemQtyChanged);
        characterEvent.SetSource(this);
        characterEvent.SetObject(item);
        characterEvent.SetTarget(-1 * quantity);
        NotifyListeners(characterEvent, true);

        return _items[item];
    }

    /// <summary>
    /// A method that sets the quantity of the specified item.
    /// </summary>
    public void SetItemQuantity(ItemType item, int quantity)
    {
        if (_items == null)
            return;

        _items[item] = quantity;

        CharacterEvent characterEvent = ScriptableObject.CreateInstance<CharacterEvent>();
        characterEvent.Init(CharacterEventType.ItemQtyChanged);
        characterEvent.SetSource(this);
        characterEvent.SetObject(item);
        // A target of zero marks an absolute set, not a delta.
        characterEvent.SetTarget(0);
        NotifyListeners(characterEvent, true);
    }

    /// <summary>
    /// A method to get the number of the specified item the character has.
    /// </summary>
    public int GetItemCount(ItemType item)
    {
        if (_items == null)
            return 0;

        return _items[item];
    }

    /// <summary>
    /// A method to get total of a type of PassiveAbility. Some examples:
    /// - North/South/East/West block total boosts (primary role of this function)
    /// - Double damage
    /// - EXP %
    /// </summary>
	public float GetPassiveTotal(PassiveAbilityType type)
	{
        float total = 0f;
        List<PassiveAbility> abilities = GetPassiveAbilitiesOfType(type);
        foreach (PassiveAbility ability in abilities)
            total += ability._value;

        return total;
	}

    /// <summary>
    /// A method to determine if the character owns a particular PassiveAbilityType.
    /// </summary>
    public bool HasAbilityOfType(PassiveAbilityType type)
    {
        if (_passiveAbilities == null)
            return false;

        foreach (PassiveAbility ability in _passiveAbilities)
        {
            if (ability.IsOfType(type))
                return true;
        }
        return false;
    }

    /// <summary>
    /// A method to get all the PassiveAbilities of a specific type.
    /// Some might include:
    /// - Perc Gold Boosts
    /// - NSEW panelty removers
    /// - 15% damage increases
    /// </summary>
    public List<PassiveAbility> GetPassiveAbilitiesOfType(PassiveAbilityType type)
    {
        // Returns null rather than an empty list when there are no abilities at all;
        // GetPassiveTotal does not check for this.
        if (_passiveAbilities == null)
            return null;

        List<PassiveAbility> abilities = new List<PassiveAbility>();
        foreach (PassiveAbility ability in _passiveAbilities)
        {
            if (ability.IsOfType(type))
                abilities.Add(ability);
        }
        return abilities;
    }
    #endregion
}
