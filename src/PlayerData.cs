/*
 * Keeps the player character's progress and equipment on top of CharacterData: experience and
 * level, the last region, landmark and maze, and one equipped item per mount location. Equipping
 * runs through EquipItem. It first unequips the location's old item, records the equipped flag in
 * ItemStoreDataBase, adds the item's active and passive abilities and reconciles full-set bonuses.
 * It then moves the item's model parts onto named bones and recomputes max health and move speed.
 * Experience is set or added through SetExperience, which raises the level by as many thresholds
 * as were crossed and sends an XPChanged event. The equipment dictionary is null until
 * InitializeCharacter runs, so that call must come before any equip or lookup, and
 * CheckCombatTutorial and HandleUIEvent share the hitString field to start a tutorial and later
 * mark it used in PlayerPrefs.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.Xsl;

[AddComponentMenu("Combat/Characters/Player (only data)")]
public class PlayerData : CharacterData, IUIHandler
{
	/// <summary>
	/// Index in the active-ability list where a shield's defense is inserted on equip; UnequipItem
	/// removes that ability by reference, not by this index.
	/// </summary>
	public const int ShieldAbilitySlot = 0;
	
	/// <summary>
	/// Holds one item per mount location, so equipping into a taken location replaces the old item.
	/// It stays null until InitializeCharacter, and the equip, unequip and lookup methods call
	/// ContainsKey on it, so that call must come first.
	/// </summary>
	private Dictionary<MountLocation,MountableData> _equippedItems = null;

	private int _experiencePoints = 0;
	/// <summary>
	/// Where the player was last, set together by SetLastLandmark; InitializeCharacter resets all
	/// three to empty strings, not null.
	/// </summary>
	string _lastRegion = null;
	string _lastLandmark = null;
	string _lastMaze = null;

	/// <summary>
	/// Clears abilities, equipment and location and zeroes experience. The level is not touched
	/// here, and items in the old dictionary are dropped without being unequipped or detached.
	/// </summary>
	public override void InitializeCharacter(){
		_activeAbilities.Clear();
		_passiveAbilities.Clear();
		_equippedItems = new Dictionary<MountLocation,MountableData>();
		_lastRegion = _lastLandmark = _lastMaze = string.Empty;
		_experiencePoints = 0;
	}

	public void SetLastLandmark(string region,string landmark,string maze){
		_lastRegion = region;
		_lastLandmark = landmark;
		_lastMaze = maze;
	}

	public string GetLastRegion(){
		return _lastRegion;
	}

	public string GetLastLandmark(){
		return _lastLandmark;
	}

	public string GetLastMaze(){
		return _lastMaze;
	}
	
	/// <summary>
	/// Sets experience to the exact threshold of the given level, e.g. level 4 gives (int)(5*64/4)
	/// = 80 XP. SetExperience changes the level only when that total reaches the next threshold
	/// above the current level, so asking for a lower level than the current one leaves the level
	/// as it is.
	/// </summary>
	public void SetPlayerLevel(int level){
		SetExperience(CalculateXPforLevel(level));
	}
	
	/// <summary>
	/// Takes an absolute total, not a delta; the difference from the old total is kept for the
	/// event and can be negative.
	/// </summary>
	public void SetExperience(int xp){
		int diff = xp-_experiencePoints;
		_experiencePoints = xp;
		
		// Counts how many thresholds the new total has crossed. From level 2 with 90 XP, level 3
		// needs 33 and level 4 needs 80, both reached, while level 5 needs 156, so levels is 2 and
		// the level becomes 4. A total below the next threshold skips this block, so the level is
		// never lowered here.
		if(_experiencePoints>=CalculateXPforLevel(GetLevel()+1)){
			int levels = 0;
			for(int lvl=GetLevel();_experiencePoints>=CalculateXPforLevel(lvl+1);lvl++){
				levels++;
			}
			SetLevel(_characterLevel+levels);
		}
		// The event is built after any level change, so the progress fraction it carries as the
		// object is measured against the new level; the XP difference goes in as the target.
		CharacterEvent evnt = ScriptableObject.CreateInstance<CharacterEvent>();
		evnt.Init(CharacterEventType.XPChanged);
		evnt.SetSource(this);
		evnt.SetObject(GetXPpercentage());
		evnt.SetTarget(diff);
		
		NotifyListeners(evnt, true);
	}
	
	public int GetExperiencePoints(){
		return _experiencePoints;
	}

	/// <summary>
	/// Adds base points plus bonuses, the bonuses only when doXPGain is true. Each XPIncrease
	/// passive adds points times its value, truncated one by one: 100 points with boosts 0.1 and
	/// 0.25 add 10 + 25 = 35, while 7 points with 0.1 adds 0.
	/// </summary>
	public void AddExperiencePoints(int points, bool doXPGain = false){
		int extra = 0;
		if(doXPGain && HasAbilityOfType(PassiveAbilityType.XPIncrease)){
			List<PassiveAbility> xpBoosts = GetPassiveAbilitiesOfType(PassiveAbilityType.XPIncrease);
			foreach(PassiveAbility xb in xpBoosts){
				extra += (int)(points*xb._value);
			}
		}

		// The event bonus is added on top of the passive bonuses and is also taken from the raw
		// points, not from points plus earlier extras.
		if(doXPGain && FutureEventsManager.GetInstance().IsEventActive(DateEventType.FutureDoubleXPDay)){
			// The event's value is read as a multiplier for extra XP, so 1 doubles the base
			// points. Parsing uses the invariant culture and throws if the text is not a number.
			float value = float.Parse(FutureEventsManager.GetInstance().GetActiveEvent(DateEventType.FutureDoubleXPDay).GetValue(), System.Globalization.CultureInfo.InvariantCulture);
			extra += (int)(points*value);
		}

		// With the example above and an active event of value 1, the total gain is 100 + 35 + 100
		// = 235.
		SetExperience(_experiencePoints + points + extra);
	}
	
	/// <summary>
	/// Fraction of the way from the current level's threshold to the next one: at level 3 with 50
	/// XP, (50 - 33) / (80 - 33) = 17/47, about 0.36.
	/// </summary>
	public float GetXPpercentage(){
		float percentage = (float)(_experiencePoints-CalculateXPforLevel(GetLevel()))/(float)(CalculateXPforLevel(GetLevel()+1)-CalculateXPforLevel(GetLevel()));
		return percentage;
	}
	
	/// <summary>
	/// Cubic threshold curve, 5 times the level cubed over 4, truncated to an int: level 1 needs 1,
	/// level 2 needs 10, level 3 needs 33 and level 10 needs 1250.
	/// </summary>
	private int CalculateXPforLevel(int level){
		return (int)(5f*Mathf.Pow(level,3)/4);
	}
	
	/// <summary>
	/// The class comes from the equipped weapon only, with the item in the weapon slot cast to
	/// WeaponData directly; with no weapon the enum's default value is returned.
	/// </summary>
	public CharacterClass GetCharacterClass(){
		MountableData weaponData = GetEquippedItem(MountLocation.Weapons);
		
		if(weaponData != null){
			WeaponData w = (WeaponData)weaponData;
			return w.GetCharacterClass();
		}
		return default(CharacterClass);
	}

	/// <summary>
	/// Only the level requirement is checked, and EquipItem does not call this itself.
	/// </summary>
	public bool CanEquip(MountableData item){
		if(GetLevel()>=item._levelNeeded){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Puts an item into its own location and returns whatever was there before, or null.
	/// Re-equipping the same item in the same location returns it at once with no side effects.
	/// </summary>
	public MountableData EquipItem(MountableData item){

		if(_equippedItems.ContainsKey(item._location) && _equippedItems[item._location] == item){
			return item;
		}
		// Full-set bonuses are read before anything changes so they reflect the old outfit; they
		// are compared with the bonuses after the swap further down.
		List<PassiveAbility> fullSetBonusOld = ItemStoreDataBase.getInstance().GetPassiveForFullSet(this);

		// UnequipItem strips the old item's abilities and shows its masked locations again before
		// this item's masks hide theirs.
		MountableData oldMount = UnequipItem(item._location);
		foreach(MountLocation location in item._maskLocations){
			ShowHideAtLocation(location,false);
		}

		//make sure we save isequipped status in database
		ItemStoreDataBase.getInstance().getItem(item.GetComponent<UnlockableItem>().name).isEquipped = true;

		//equip passives and actives
		switch(item._itemType){
		case  MountType.Weapon:
			WeaponData w = (WeaponData)item;
			//equip actives
			if(w._attacks!=null){
				foreach(Ability wa in w._attacks){
					AddActiveAbility(wa);
				}
			}
			break;
		case  MountType.Shield:
			ShieldData s = (ShieldData)item;

			if(s._shieldDefense!=null){
				// The shield's defense goes into the fixed slot 0 of the active list, while weapon
				// attacks are appended in their own order.
				InsertActiveAbility(s._shieldDefense,PlayerData.ShieldAbilitySlot);
			}
			break;
		case  MountType.Armor:

			break;
		default:
			break;
		}
		//equip passives
		if(item._passiveAbilities!=null && item._passiveAbilities.Count>0){
			foreach(PassiveAbility pa in item._passiveAbilities){
				AddPassiveAbility(pa);	
			}
		}
		
		// The location is filled before the new set bonus is read, so GetPassiveForFullSet sees
		// the new item.
		_equippedItems[item._location] = item;
		AttachItem(item);


		List<PassiveAbility> fullSetBonusNew = ItemStoreDataBase.getInstance().GetPassiveForFullSet(this);
		// When both lists have entries only the difference is applied, comparing entries with ==.
		// Bonuses in the old list but not the new are removed and those in the new but not the old
		// are added, so a bonus kept across the swap is neither removed nor added twice.
		if(fullSetBonusOld!=null && fullSetBonusNew!=null && fullSetBonusOld.Count>0 && fullSetBonusNew.Count>0){
			//now compare them to each other and see if we should remove some, just because their list is empty, doesnt mean we should remove them all
			//purge all not in New bonus
			foreach(PassiveAbility paOld in fullSetBonusOld){
				bool found = false;
				foreach(PassiveAbility paNew in fullSetBonusNew){
					if(paOld == paNew){
						found = true;
						break;
					}
				}
				
				if(!found){
					RemovePassiveAbility(paOld);
				}
			}
			
			//add any new
			foreach(PassiveAbility paNew in fullSetBonusNew){
				bool found = false;
				foreach(PassiveAbility paOld in fullSetBonusOld){
					if(paOld == paNew){
						found = true;
						break;
					}	
				}
				
				if(!found){
					AddPassiveAbility(paNew);
				}
			}
		}else{
			//full list is different but one of the lists is empty, just look at which list is not empty and doalg to that one
			if(fullSetBonusOld==null || fullSetBonusOld.Count<=0){
				//old list is empty so all we have to do is add new	
				if(fullSetBonusNew!=null && fullSetBonusNew.Count>0){
					foreach(PassiveAbility paNew in fullSetBonusNew){
						AddPassiveAbility(paNew);
					}
				}
			}
			
			// Both empty checks can run; if neither list has entries nothing is added or removed.
			if(fullSetBonusNew==null ||fullSetBonusNew.Count<=0){
				//new list is empty so all we have to do is remove old
				if(fullSetBonusOld!=null && fullSetBonusOld.Count>0){
					foreach(PassiveAbility paOld in fullSetBonusOld){
						RemovePassiveAbility(paOld);
					}
				}
			}
		}

		//hide rest masked items
		foreach(MountableData m in GetEquippedItems().Values){
			// Unequipping above showed the old item's masked locations again, and one of those may
			// still be masked by another equipped item; hiding every equipped item's masks again
			// restores that.
			foreach(MountLocation location in m._maskLocations){
				ShowHideAtLocation(location,false);			
			}
		}
		// Stats are rebuilt from the passive list after all abilities have changed, so the order
		// of the adds and removes above does not affect them.
		ResetMaxHealth();
		ResetMoveSpeed();
		return oldMount;
	}

	//Grant health when equipping items and remove health when unequipping
	//conditional in case item doesnt have health boost (shields, weapons, etc)
	private void ResetMaxHealth(){
		// Max health is rebuilt from scratch as DEFAULT_MAX_HEALTH plus the value of every
		// MaxHealthIncrease passive, e.g. a default of 100 with bonuses 20 and 30 gives 150.
		float previousMaxHealth = _maxHealth;
		_maxHealth = DEFAULT_MAX_HEALTH;
		List<PassiveAbility> ListOfMaxHealthIncreaseBonuses = GetPassiveAbilitiesOfType(PassiveAbilityType.MaxHealthIncrease);
		foreach(PassiveAbility currentMaxHealthIncreaseBonus in ListOfMaxHealthIncreaseBonuses){
			_maxHealth += currentMaxHealthIncreaseBonus._value;
		}
		// Only when the max changed is health passed through SetHealth, cut down to the new max
		// when it is above it and otherwise passed unchanged.
		if(previousMaxHealth!=_maxHealth){
			if(_health > _maxHealth){
				SetHealth(_maxHealth);
			}else{
				SetHealth(_health);
			}
		}
	}

	private void ResetMoveSpeed(){
		// The speed is written to the CharacterMovement of GameManager's current player, not
		// looked up on this object.
		CharacterMovement cm = GameManager.GetCurrentPlayer().GetComponent<CharacterMovement>();
		float maxSpeed = CharacterMovement.DEFAULT_MOVE_SPEED;
		List<PassiveAbility> ListOfSpeedBonuses = GetPassiveAbilitiesOfType(PassiveAbilityType.MoveSpeedPercChange);
		// Each MoveSpeedPercChange value is a fraction of the default speed, and they add up: with
		// a default of 10, bonuses 0.2 and -0.1 give 10 + 2 - 1 = 11.
		foreach(PassiveAbility currentSpeedBonus in ListOfSpeedBonuses){
			maxSpeed += CharacterMovement.DEFAULT_MOVE_SPEED*currentSpeedBonus._value;
		}
		cm.maximumMoveSpeed = maxSpeed;
	}
	
	/// <summary>
	/// Moves the item under the player, then moves its child models, named model, model2 and so on,
	/// onto bones found by fixed paths. AttachToPoint skips a missing bone or part, so an item
	/// without some parts still attaches the rest. Rings and necklaces are only parented to the
	/// player.
	/// </summary>
	public void AttachItem(MountableData item){
		//set itemtransform to be a child of character
		item.gameObject.transform.parent = this.transform;
		
		//attach that item to the correct bone
		switch(item._location){
		case  MountLocation.Shields:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L_jnt/model:Weapon_L_jnt"),item.gameObject.transform.Find("model"));
			break;
		
		case  MountLocation.Weapons:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R_jnt/model:Weapon_R_jnt"),item.gameObject.transform.Find("model"));
			break;
		
		case  MountLocation.Hands:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L_jnt/model:Hand_L_attach_jnt"),item.gameObject.transform.Find("model"));
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R_jnt/model:Hand_R_attach_jnt"),item.gameObject.transform.Find("model2"));
			
			//gauntlets have separate parts for forearms that use separate bones, so check to see if we have those
			Transform hl2 = item.gameObject.transform.Find("model3");
			if(hl2!=null){
				AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L2_attach_jnt"),hl2);
			}
			Transform hr2 = item.gameObject.transform.Find("model4");
			if(hr2!=null){
				AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R2_attach_jnt"),hr2);
			}
			break;
			
		case  MountLocation.Head:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Helmet_attach_jnt"),item.gameObject.transform.Find("model"));
			break;
		
		case  MountLocation.Legs:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_L_jnt/model:Leg_L_attach_jnt"),item.gameObject.transform.Find("model2"));
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_R_jnt/model:Leg_R_attach_jnt"),item.gameObject.transform.Find("model3"));
			
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:pants_attach_jnt"),item.gameObject.transform.Find("model"));
			break;
		
		case  MountLocation.Torso:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Arm_L_attach_jnt"),item.gameObject.transform.Find("model2"));
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Arm_R_attach_jnt"),item.gameObject.transform.Find("model3"));
			
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:torso_attach_jnt"),item.gameObject.transform.Find("model"));
			break;
		
		case  MountLocation.Feet:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_L_jnt/model:Foot_L_jnt"),item.gameObject.transform.Find("model"));
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_R_jnt/model:Foot_R_jnt"),item.gameObject.transform.Find("model2"));
			break;
		
		case  MountLocation.Rings:
			break;
		
		case  MountLocation.Necklace:
			break;
			
		case MountLocation.Hair:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Hair_attach_jnt"),item.gameObject.transform.Find("model"));
			break;
			
		case MountLocation.Eyes:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Eyes_attach_jnt"),item.gameObject.transform.Find("model"));
			break;
			
		case MountLocation.EyeBrows:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Eyebrows_attach_jnt"),item.gameObject.transform.Find("model"));
			break;

		case MountLocation.Mouth:
			AttachToPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Mouth_attach_jnt"),item.gameObject.transform.Find("model"));
			break;
		}
	}
	
	/// <summary>
	/// Sets the renderer of each direct child of the bone, which are the parts attached there; the
	/// bone's own renderer and deeper children are not touched.
	/// </summary>
	private void DoShowHide(Transform childToShowHide,bool doShow){
		foreach(Transform ch in childToShowHide){
			if(ch.renderer!=null){
				ch.renderer.enabled = doShow;
			}
		}
	}
	
	/// <summary>
	/// Uses the same bone paths as AttachItem and DetachItem. Hands also covers the two forearm
	/// joints while Hands_Forearm covers only those, so an item can mask forearms without hiding
	/// the hands.
	/// </summary>
	public void ShowHideAtLocation(MountLocation location,bool doShow){
		switch(location){
		case  MountLocation.Shields:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L_jnt/model:Weapon_L_jnt"),doShow);
			break;
		case  MountLocation.Weapons:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R_jnt/model:Weapon_R_jnt"),doShow);
			break;
			
		case  MountLocation.Hands_Forearm:
			Transform hl2 = this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L2_attach_jnt");
			if(hl2!=null){
				DoShowHide(hl2,doShow);
			}
			Transform hr2 = this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R2_attach_jnt");
			if(hr2!=null){
				DoShowHide(hr2,doShow);
			}
			break;
			
		case  MountLocation.Hands:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L_jnt/model:Hand_L_attach_jnt"),doShow);
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R_jnt/model:Hand_R_attach_jnt"),doShow);
			
			Transform hl = this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L2_attach_jnt");
			if(hl!=null){
				DoShowHide(hl,doShow);
			}
			Transform hr = this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R2_attach_jnt");
			if(hr!=null){
				DoShowHide(hr,doShow);
			}
			break;
			
		case  MountLocation.Head:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Helmet_attach_jnt"),doShow);
			break;
		
		case  MountLocation.Legs:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_L_jnt/model:Leg_L_attach_jnt"),doShow);
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_R_jnt/model:Leg_R_attach_jnt"),doShow);
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:pants_attach_jnt"),doShow);
			break;
		
		case  MountLocation.Torso:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Arm_L_attach_jnt"),doShow);
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Arm_R_attach_jnt"),doShow);
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:torso_attach_jnt"),doShow);
			break;
		
		case  MountLocation.Feet:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_L_jnt/model:Foot_L_jnt"),doShow);
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_R_jnt/model:Foot_R_jnt"),doShow);
			break;
		
		case  MountLocation.Rings:
			break;
		
		case  MountLocation.Necklace:
			break;
			
		case MountLocation.Hair:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Hair_attach_jnt"),doShow);
			break;
			
		case MountLocation.Eyes:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Eyes_attach_jnt"),doShow);
			break;
			
		case MountLocation.EyeBrows:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Eyebrows_attach_jnt"),doShow);
			break;
			
		case MountLocation.Mouth:
			DoShowHide(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Mouth_attach_jnt"),doShow);
			break;
		}
	}
	
	/// <summary>
	/// Destroys whatever is attached at the location's bones, not just the item's own parts; the
	/// forearm joints are optional and skipped when missing.
	/// </summary>
	public void DetachItem(MountLocation location){
		switch(location){
		case  MountLocation.Shields:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L_jnt/model:Weapon_L_jnt"));
			break;
		case  MountLocation.Weapons:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R_jnt/model:Weapon_R_jnt"));
			break;
		case  MountLocation.Hands:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L_jnt/model:Hand_L_attach_jnt"));
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R_jnt/model:Hand_R_attach_jnt"));
			
			Transform hl2 = this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Hand_L2_attach_jnt");
			if(hl2!=null){
				DetachAtPoint(hl2);
			}
			Transform hr2 = this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Hand_R2_attach_jnt");
			if(hr2!=null){
				DetachAtPoint(hr2);
			}
			break;
		case  MountLocation.Head:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Helmet_attach_jnt"));
			break;
		case  MountLocation.Legs:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_L_jnt/model:Leg_L_attach_jnt"));
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_R_jnt/model:Leg_R_attach_jnt"));
			
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:pants_attach_jnt"));
			break;
		case  MountLocation.Torso:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_L_jnt/model:Arm_L_attach_jnt"));
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Arm_R_jnt/model:Arm_R_attach_jnt"));
			
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:torso_attach_jnt"));
			break;
		case  MountLocation.Feet:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_L_jnt/model:Foot_L_jnt"));
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:Leg_R_jnt/model:Foot_R_jnt"));
			break;
		case  MountLocation.Rings:
			break;
		case  MountLocation.Necklace:
			break;
		case MountLocation.Hair:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Hair_attach_jnt"));
			break;
		case MountLocation.Eyes:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Eyes_attach_jnt"));
			break;
		case MountLocation.EyeBrows:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Eyebrows_attach_jnt"));
			break;
		case MountLocation.Mouth:
			DetachAtPoint(this.gameObject.transform.FindChild("model/model:bones_grp/model:root_jnt/model:spine_jnt/model:spine2_jnt/model:Head_tip/model:Mouth_attach_jnt"));
			break;
		}

	}
	private void HideItem(MountLocation location){

	}
	
	/// <summary>
	/// Destroys every direct child of the transform; Unity's Destroy takes effect at the end of the
	/// frame, so the children still exist for the rest of this one.
	/// </summary>
	private void DetachAtPoint(Transform clearTransform){
		foreach(Transform t in clearTransform){
			Destroy(t.gameObject);
		}
	}
	
	/// <summary>
	/// Snaps the part onto the bone with zero local offset, unit local scale and the bone's world
	/// rotation; a null bone or part is ignored.
	/// </summary>
	private void AttachToPoint(Transform attachTransform, Transform child){
		if(attachTransform==null || child==null){
			return;
		}
		child.parent = attachTransform;
		child.localPosition = Vector3.zero;
		child.localScale = Vector3.one;
		child.eulerAngles = attachTransform.eulerAngles;
	}

	/// <summary>
	/// Undoes EquipItem for one location and returns the removed item, or null when the location is
	/// empty or holds null. Max health and move speed are not recomputed here.
	/// </summary>
	public MountableData UnequipItem(MountLocation location){
		MountableData oldData = null;

		//unequip mountableData
		if(!_equippedItems.ContainsKey(location)){
			return null;
		}
		oldData = _equippedItems[location];
		if(oldData == null){
			return null;
		}

		// Masked locations are shown again before the item goes; EquipItem later re-hides
		// locations that other equipped items still mask.
		foreach(MountLocation l in oldData._maskLocations){
			ShowHideAtLocation(l,true);
		}

		//make sure we save isequipped status in database

		ItemStoreDataBase.getInstance().getItem(oldData.GetComponent<UnlockableItem>().name).isEquipped = false;

		//unequip passives and actives
		switch(oldData._itemType){
		case  MountType.Weapon:
			WeaponData w = (WeaponData)oldData;
			//unequip attacks
			if(w._attacks!=null){
				foreach(Ability wa in w._attacks){
					RemoveActiveAbility(wa);
				}
			}
			break;
		case  MountType.Shield:
			ShieldData s = (ShieldData)oldData;
			if(s._shieldDefense!=null){
				// The shield's defense is removed by reference, wherever it now sits in the active
				// list.
				RemoveActiveAbility(s._shieldDefense);
			}
			break;
		case  MountType.Armor:

			break;
		default:
			break;
		}
		//unequip passives
		if(oldData._passiveAbilities!=null && oldData._passiveAbilities.Count>0){
			foreach(PassiveAbility pa in oldData._passiveAbilities){
				RemovePassiveAbility(pa);				
			}
		}

		// Detaching destroys the item's model parts that were moved onto the bones, while the
		// item's root object is kept and only unparented below.
		DetachItem(location);		
		
		_equippedItems.Remove(location);

		oldData.gameObject.transform.parent = null;

		return oldData;
	}

	/// <summary>
	/// Rebuilds every ability from the equipped items, so any active or passive ability not given
	/// by an equipped item or a set bonus is gone afterwards; each EquipItem call also recomputes
	/// health and speed.
	/// </summary>
	private void ResetEquipped(){
		_activeAbilities.Clear();
		_passiveAbilities.Clear();
		// The items are copied and the slots emptied first, so EquipItem equips each again without
		// unequipping it. The abilities are cleared first so that re-equipping does not add them twice.
		List<MountableData> equipped = new List<MountableData>(_equippedItems.Values);
		_equippedItems.Clear();
		foreach(MountableData mountData in equipped){
			EquipItem(mountData);
		}
	}
	
	/// <summary>
	/// Returns null for an empty location rather than throwing.
	/// </summary>
	public MountableData GetEquippedItem(MountLocation location){
		if(_equippedItems.ContainsKey(location)){
			return _equippedItems[location];
		}
		return null;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so changes made by callers change the equipment;
	/// EquipItem iterates it after each swap.
	/// </summary>
	public Dictionary<MountLocation,MountableData> GetEquippedItems(){
		return _equippedItems;
	}


	
	/// <summary>
	/// Sends a BargainEnemyWithFriend event with the friend as the object and the enemy as the
	/// target; nothing else about the bargain happens in this class.
	/// </summary>
	public void BargainEnemyWithFriend(CharacterData enemy, SocialUser friend){
		CharacterEvent evnt = ScriptableObject.CreateInstance<CharacterEvent>();
		evnt.Init(CharacterEventType.BargainEnemyWithFriend);
		evnt.SetSource(this);
		evnt.SetObject(friend);
		evnt.SetTarget(enemy);
		
		NotifyListeners(evnt, true);
	}
	
	/// <summary>
	/// Same event pattern with the friend as the object and no target set.
	/// </summary>
	public void ResurrectWithFriend(SocialUser friend){
		CharacterEvent evnt = ScriptableObject.CreateInstance<CharacterEvent>();
		evnt.Init(CharacterEventType.ResurrectWithFriend);
		evnt.SetSource(this);
		evnt.SetObject(friend);
		
		NotifyListeners(evnt, true);
	}

	/// <summary>
	/// Hit type of the tutorial last chosen by CheckCombatTutorial; HandleUIEvent reads it when
	/// that tutorial finishes to mark it done.
	/// </summary>
	string hitString;
	/// <summary>
	/// Picks the first active ability, in list order, whose hot-spot controller has a hit type
	/// other than None and whose PlayerPrefs key, the hit type name plus _used, is not 1. Failing
	/// that, it falls back to a Shield or Dodge passive whose tutorial is unused. A tutorial named
	/// after the hit type plus Tutorial is then started, e.g. Shield gives key Shield_used and
	/// tutorial ShieldTutorial, and this object listens for its end. Returns null when nothing is
	/// left or the tutorial does not start.
	/// </summary>
	public Tutorial CheckCombatTutorial(){
		int numActives = GetNumberActiveAbilities();
		hitString = string.Empty;
		for(int i=0;i<numActives;i++){
			Ability act = _activeAbilities[i];
			//the _type property is not set on all abilities, just use getHitType instead


			IHotspotHitController ctrlr = act.gameObject.GetComponent<IHotspotHitController>();
			if(ctrlr.GetHitType()!=HitType.None){
				hitString = ctrlr.GetHitType().ToString();
				
				// An already-used type clears the string and the loop keeps looking; an unused one
				// ends the loop.
				if(PlayerPrefs.GetInt(hitString+"_used",0)==1){
					hitString=string.Empty;
				}else{
					break;
				}
			}
		}
		
		if(hitString==string.Empty){
			//it's possible for us to dodge without any hotspots
			if(HasAbilityOfType(PassiveAbilityType.Shield) && PlayerPrefs.GetInt("Shield_used",0)==0){
				hitString = "Shield";
			}else if(HasAbilityOfType(PassiveAbilityType.Dodge) && PlayerPrefs.GetInt("Dodge_used",0)==0){
				hitString = "Dodge";
			}
		}

		if(hitString!=string.Empty && PlayerPrefs.GetInt(hitString+"_used",0)!=1){
			Tutorial tut = TutorialSystem.GetInstance().StartTutorial(hitString + "Tutorial", true);
			if(tut!=null){
				tut.AddListener(this);
				return tut;
			}
			
		}
		
		return null;
	}
	
	
	
	
	
	public void Init() {}
	/// <summary>
	/// On TutorialDone the current hit type is stored as used, so later CheckCombatTutorial calls
	/// skip it, and the field is cleared; other events return false.
	/// </summary>
	public bool HandleUIEvent(UIEvent e){
		
		if(e.GetEventType() == UIEventType.TutorialDone){
			PlayerPrefs.SetInt(hitString + "_used",1);
			hitString = string.Empty;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sums the values of all CombatTakeDamagePercDecrease passives, e.g. 0.1 and 0.15 give 0.25;
	/// the result is not capped.
	/// </summary>
	public float GetArmorRating()
	{
		// No passives, no need to compute anything
		if(_passiveAbilities == null)
		{
			return 0.0f;
		}

		float tempValue = 0.0f;
		foreach( PassiveAbility currentAblitiy in _passiveAbilities)
		{
			if(currentAblitiy.IsOfType(PassiveAbilityType.CombatTakeDamagePercDecrease) == true)
			{
				tempValue += currentAblitiy._value;
			}
		}

		return tempValue;
	}

	/// <summary>
	/// Only when a weapon is equipped, returns the value of the first
	/// WeaponAttackPercDecreaseForPlayer passive in list order; further ones are ignored, and the
	/// result is 0 without a weapon or such a passive.
	/// </summary>
	public float GetWeaponRating()
	{
		// Check for weapon first
		MountableData tempMountData = GetEquippedItem(MountLocation.Weapons);
		if(tempMountData != null)
		{
			WeaponData tempWeaponData = (WeaponData)tempMountData;

			// Only iterate through passive
			foreach (PassiveAbility ability in _passiveAbilities)
			{
				if(ability._abilityType == PassiveAbilityType.WeaponAttackPercDecreaseForPlayer)
				{
					return ability._value;
				}
			}
		}

		return 0.0f;
	}

	/// <summary>
	/// Sums CombatDealDamagePercIncrease values and subtracts the weapon rating, flooring at 0: 0.3
	/// + 0.2 - 0.1 gives 0.4, while a rating of 0.6 would give -0.1, returned as 0.
	/// </summary>
	public float GetNonWeaponDamageModifier()
	{
		// No passives, no need to compute anything
		if(_passiveAbilities == null)
		{
			return 0.0f;
		}

		float tempValue = 0.0f;
		foreach( PassiveAbility currentAblitiy in _passiveAbilities)
		{
			if(currentAblitiy.IsOfType(PassiveAbilityType.CombatDealDamagePercIncrease) == true)
			{
				tempValue += currentAblitiy._value;
			}
		}

		tempValue -= GetWeaponRating();
		
		if(tempValue < 0.0f)
		{
			tempValue = 0.0f;
		}

		return tempValue;
	}
}
