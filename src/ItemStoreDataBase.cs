/*
 * Keeps one long-lived store of equippable items that looks up item prefabs by path and lays state
 * saved in PlayerPrefs, under "I-" plus the object's name, over each one. CreateInstance builds
 * the single instance from a manager prefab, runs loadData to read two new-content flags and
 * refresh each artifact set, and keeps the object across scene loads; getInstance then hands it to
 * callers. Lookups go through getItem, and CreateItem clones the refreshed prefab into a scene
 * object that can be equipped. Per-slot name lists feed getItemsOfType and GetFavoriteWeapon, and
 * unlockInitialItems writes first-run save entries before it equips the starter items and saves.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Apart from the two flags, item state is not held in this class: it sits on the loaded item
/// objects and in the per-item PlayerPrefs entries.
/// </summary>
public class ItemStoreDataBase : MonoBehaviour {
	/// <summary>
	/// No method here sets this except loadData; saveData writes it under the key "I-new", and
	/// loadData reads it back, falling back to false when the key is missing.
	/// </summary>
	public bool _hasNewItem = false;
	/// <summary>
	/// Same handling as _hasNewItem, under the key "I-new-A".
	/// </summary>
	public bool _hasNewArtifact = false;
	/// <summary>
	/// Assigned only in CreateInstance, from the component on the cloned manager prefab.
	/// </summary>
	private static ItemStoreDataBase _instance;
	public List<ItemSet> _itemSets;
	/// <summary>
	/// GetArtifactSet and loadData both scan this list, but nothing in this class adds to it, so
	/// its entries come from the component on the loaded prefab.
	/// </summary>
	public List<ArtifactSet> _artifactSets;

	/// <summary>
	/// Lets callers check for the instance without creating it, unlike CreateInstance.
	/// </summary>
	public static bool Exists(){
		return _instance!=null;
	}

	public static void CreateInstance(){
		// A second call does nothing, so the prefab is cloned and loadData runs at most once while
		// the instance is held.
		if(_instance==null){
			// The prefab must carry an ItemStoreDataBase component; otherwise GetComponent yields
			// null and the loadData call on the next line throws.
			GameObject database = (GameObject.Instantiate(AssetLoader.Load("Managers/ItemStoreDatabase", typeof(GameObject))) as GameObject);
			_instance=database.GetComponent<ItemStoreDataBase>();
			// Runs before this method returns, so the flags and the artifact overlays are in place
			// by the time a caller can reach the instance through getInstance.
			_instance.loadData();
			// Keeps the object through scene loads; it stays until DestroyAndFree destroys it.
			DontDestroyOnLoad(database);
		}
	}
	
	/// <summary>
	/// Returns null until CreateInstance has run, because this method never creates the instance
	/// itself.
	/// </summary>
	public static ItemStoreDataBase getInstance(){
		return _instance;
	}

	/// <summary>
	/// Needs a prior CreateInstance, since it reads _instance.gameObject without a null check.
	/// </summary>
	public static void DestroyAndFree(){
		Destroy(_instance.gameObject);
		AssetLoader.GetInstance().UnloadUnused();
	}

	/// <summary>
	/// Loads the object at the given path and returns its UnlockableItem component, not a copy made
	/// with Instantiate, so updateValues changes the loaded object itself and CreateItem later
	/// clones it with the saved values applied. Returns null when the load yields nothing. A loaded
	/// object without an UnlockableItem makes the name read below throw.
	/// </summary>
	public UnlockableItem getItem(string name){
		GameObject item = AssetLoader.Load(name, typeof(GameObject)) as GameObject;
		if(item!=null){
			UnlockableItem itemData= item.GetComponent<UnlockableItem>();
			// The key is built from the component's object name, not from the path argument, so
			// the path and the saved entry only need the final name to agree. A missing key reads
			// as empty here, and then the loaded object keeps its own values.
			if(PlayerPrefs.GetString("I-"+itemData.name)!=string.Empty){
				itemData.updateValues(PlayerPrefs.GetString("I-"+itemData.name));
			}	
			return itemData;
		}
		return null;
	}
	
	/// <summary>
	/// Takes the same steps as getItem and gives the same result for the same argument;
	/// CreateItemByName and loadPlayerEquippedData reach items through it.
	/// </summary>
	public UnlockableItem getItemByItemName(string name){
		GameObject item = AssetLoader.Load(name, typeof(GameObject)) as GameObject;
		if(item!=null){
			UnlockableItem itemData= item.GetComponent<UnlockableItem>();
			if(PlayerPrefs.GetString("I-"+itemData.name)!=string.Empty){
				itemData.updateValues(PlayerPrefs.GetString("I-"+itemData.name));
			}		
			return itemData;
		}
		return null;
	}
	
	/// <summary>
	/// Clones the object getItem returns after its saved state has been applied, so the new scene
	/// object starts with those values. Returns null when the lookup fails, and GetComponent also
	/// yields null when the clone has no MountableData.
	/// </summary>
	public MountableData CreateItem(string itemName){
		UnlockableItem item = getItem(itemName);
		if(item==null){
			return null;
		}
		GameObject itemObject = Instantiate(item.gameObject) as GameObject;
		return itemObject.GetComponent<MountableData>();
	}

	/// <summary>
	/// Same steps as CreateItem, but the lookup goes through getItemByItemName.
	/// </summary>
	public MountableData CreateItemByName(string itemName){
		UnlockableItem item = getItemByItemName(itemName);
		if(item==null){
			return null;
		}
		GameObject itemObject = Instantiate( item.gameObject) as GameObject;
		return itemObject.GetComponent<MountableData>();
	}

	/// <summary>
	/// Builds the item list for one slot: each name in that slot's list is looked up with getItem,
	/// so each entry carries its saved state, and the whole list is then sorted. A slot value
	/// without a case returns an empty list. A name whose load fails adds a null entry instead of
	/// being skipped, so for Shields the result always holds four entries, one per name in
	/// getShields.
	/// </summary>
	public List<UnlockableItem> getItemsOfType(MountLocation type){
		List<UnlockableItem> data = new List<UnlockableItem>();
		switch (type) {
		case MountLocation.Eyes:
			foreach(string item in getEyes()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.EyeBrows:
			foreach(string item in getEyebrows()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Feet:
			foreach(string item in getFeet()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Hands:
			foreach(string item in getHands()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Head:
			foreach(string item in getHeads()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Legs:
			foreach(string item in getLegs()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Mouth:
			foreach(string item in getMouths()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Necklace:
			foreach(string item in getKnecklaces()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Rings:
			foreach(string item in getRings()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Shields:
			foreach(string item in getShields()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Torso:
			foreach(string item in getTorsos()){
				data.Add(getItem(item));
			}
			break;
		case MountLocation.Weapons:
			foreach(string item in getWeapons()){
				data.Add(getItem(item));
			}
			break;

		default:
			break;
		}
		// The order comes from UnlockableItem's own comparison, not from the name lists, and the
		// default comparer puts null entries first. List.Sort is not stable, so entries that
		// compare equal can come out in any order.
		data.Sort ();
		return data;
	}


	/// <summary>
	/// Returns the first set, in _artifactSets order, that lists an artifact with the same object
	/// name as item, or null when none does. It compares names, not references, so any object
	/// carrying that name matches. item must not be null, since its name is read directly.
	/// </summary>
	public ArtifactSet GetArtifactSet(UnlockableItem item){
		foreach(ArtifactSet set in _artifactSets){
			foreach(UnlockableItem artifact in set._artifacts){
				if(artifact.name.Equals(item.name)){
					return set;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Writes only the two flags; per-item state lives under the separate "I-" keys. bool.ToString
	/// gives "True" or "False", which bool.Parse in loadData reads back because it ignores case.
	/// </summary>
	public void saveData(){
		PlayerPrefs.SetString ("I-new",_hasNewItem.ToString ());
		PlayerPrefs.SetString ("I-new-A",_hasNewArtifact.ToString ());
	}

	public void resetData(){
	}

	public void loadData(){
		// A stored value other than true or false makes bool.Parse throw, which stops the load
		// before the artifact sets are refreshed.
		_hasNewItem = bool.Parse(PlayerPrefs.GetString("I-new", "false"));
		_hasNewArtifact = bool.Parse(PlayerPrefs.GetString("I-new-A", "false"));
		// The sets hold the loaded items themselves: looking each up lays its saved state over it.
		foreach(ArtifactSet set in _artifactSets){
			foreach(UnlockableItem artifact in set._artifacts){
				getItem(artifact.name);
			}
			// Each set's reward item is refreshed along with its artifacts, so every set needs
			// _itemReward assigned or this name read throws.
			getItem(set._itemReward.name);
		}
	}

	/// <summary>
	/// For each slot the current player wears, finds the item by name through getItemByItemName and
	/// marks the result as equipped. It only ever sets the flag to true; nothing here clears it on
	/// items that are no longer worn. A lookup that returns null is passed over.
	/// </summary>
	public void loadPlayerEquippedData(){
		Dictionary<MountLocation,MountableData>wornItems=GameManager.GetCurrentPlayer().GetEquippedItems();
		foreach(KeyValuePair<MountLocation,MountableData> item in wornItems){
			// Each worn value must carry an UnlockableItem, since its name is read on the next
			// line without a null check.
			UnlockableItem unlockedItem=item.Value.GetComponent<UnlockableItem>();
			UnlockableItem databaseItem=getItemByItemName(unlockedItem.name);
			if(databaseItem!=null){
				databaseItem.isEquipped=true;
			}
		}
	}

	public List<PassiveAbility> GetPassiveForFullSet(PlayerData player){
		List<PassiveAbility> ability=new List<PassiveAbility>();
		return ability;
	}

	/// <summary>
	/// Picks the weapon with the highest count in the fourth comma-separated field of its "I-"
	/// entry, and weapons with no entry are passed over. For example, if Fist ends in 2 and
	/// BasicSword in 5, highestTime becomes 2 after Fist and 5 after BasicSword, so BasicSword is
	/// looked up and returned.
	/// </summary>
	public UnlockableItem GetFavoriteWeapon(){
		int highestTime=0;
		string favoriteWeapon=string.Empty;
		// Only the weapon slot list is scanned, so the result is always a weapon.
		List<string> weapons=getWeapons();
		foreach(string item in weapons){
			// The key here is built from the name in the weapon list, while getItem keys on the
			// loaded object's name; a weapon's count is only read when the two agree.
			string data= PlayerPrefs.GetString("I-"+item, string.Empty);
			if(!data.Equals(string.Empty)){
				string[] dataValues=data.Split(',');
				// The entry needs at least four comma-separated fields with an integer in the
				// fourth, or the index or int.Parse throws; the entries seeded by
				// unlockInitialItems start that field at 0.
				int timesEquipped=int.Parse(dataValues[3]);
				// Strictly greater keeps the first item in getWeapons order on a tie, and items
				// whose count is 0 are never picked; if no item has a count above 0 the method
				// returns null.
				if(timesEquipped>highestTime){
					highestTime=timesEquipped;
					favoriteWeapon=item;
				}
			}		
		}
		if(!favoriteWeapon.Equals(string.Empty)){
			// Looked up again through getItem, so the returned item carries its saved overlay;
			// null if the prefab fails to load.
			return getItem(favoriteWeapon);
		}
		return null;
	}


	/// <summary>
	/// Seeds first-run save entries, equips a starter set on player and saves the game. The
	/// "initialUnlock" PlayerPrefs value limits this to one run per PlayerPrefs store: after the
	/// first run it is 1, and later calls return at once.
	/// </summary>
	public void unlockInitialItems(PlayerData player){
		if(PlayerPrefs.GetInt("initialUnlock",0) != 0 ){
			return;
		}
		// The flag is written before any entry, so a run that stops partway through is not started
		// again on a later call.
		PlayerPrefs.SetInt ("initialUnlock",1);
		//unlock null body parts
		PlayerPrefs.SetString ("I-A1_EmptyFeetObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_EmptyShieldObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_EmptyHandsObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_EmptyHeadObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_EmptyRingObject","true,true,false,0");
		PlayerPrefs.SetString ("I-B1_EmptyPendantObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_FistObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_EmptyTorsoObject","true,true,false,0");
		PlayerPrefs.SetString ("I-B1_Eyebrows1Object","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_Eye1Object","true,true,false,0");
		PlayerPrefs.SetString ("I-C1_Mouth1Object","true,true,false,0");
		PlayerPrefs.SetString ("I-A1_EmptyPantsObject","true,true,false,0");

		//unlock basic items
		PlayerPrefs.SetString ("I-A2_BasicSwordObject","true,true,false,0");
		PlayerPrefs.SetString ("I-A2_Shorts1Object","true,true,false,0");
		PlayerPrefs.SetString ("I-A2_Iheartmaze1Object","true,true,false,0");
		PlayerPrefs.SetString ("I-A2_BlueSneakers1Object","true,true,false,0");

		// These entries differ from the ones above only in their first field, which is false
		// instead of true.
		PlayerPrefs.SetString ("I-C2_Mouth2Object","false,true,false,0");
		PlayerPrefs.SetString ("I-C4_Mouth4Object","false,true,false,0");
		PlayerPrefs.SetString ("I-C5_Mouth5Object","false,true,false,0");
		PlayerPrefs.SetString ("I-C6_Mouth6Object","false,true,false,0");
		PlayerPrefs.SetString ("I-C7_Mouth7Object","false,true,false,0");

		PlayerPrefs.SetString ("I-B2_Eyebrows2Object","false,true,false,0");
		PlayerPrefs.SetString ("I-B4_Eyebrows4Object","false,true,false,0");
		PlayerPrefs.SetString ("I-B5_Eyebrows5Object","false,true,false,0");
		PlayerPrefs.SetString ("I-B7_Eyebrows7Object","false,true,false,0");
		PlayerPrefs.SetString ("I-B8_Eyebrows8Object","false,true,false,0");

		PlayerPrefs.SetString ("I-A2_Eye2Object","false,true,false,0");
		PlayerPrefs.SetString ("I-A3_Eye3Object","false,true,false,0");
		PlayerPrefs.SetString ("I-A4_Eye4Object","false,true,false,0");
		PlayerPrefs.SetString ("I-A5_Eye5Object","false,true,false,0");
		PlayerPrefs.SetString ("I-A9_Eye9Object","false,true,false,0");



		// These calls must come after the writes above: CreateItem goes through getItem, which now
		// finds each new "I-" entry and applies it before the clone is made.
		player.EquipItem(CreateItem("A2_Iheartmaze1Object"));
		player.EquipItem(CreateItem("A1_EmptyHandsObject"));
		player.EquipItem(CreateItem("A2_BlueSneakers1Object"));
		player.EquipItem(CreateItem("A1_EmptyHeadObject"));
		player.EquipItem(CreateItem("A1_EmptyRingObject"));
		player.EquipItem(CreateItem("B1_EmptyPendantObject"));
		player.EquipItem(CreateItem("A1_EmptyShieldObject"));
		player.EquipItem(CreateItem("A2_BasicSwordObject"));
		player.EquipItem(CreateItem("B1_Eyebrows1Object"));
		player.EquipItem(CreateItem("A1_Eye1Object"));
		player.EquipItem(CreateItem("C1_Mouth1Object"));
		player.EquipItem(CreateItem("A2_Shorts1Object"));
		// Called once, after the twelve EquipItem calls above.
		GameManager.GetInstance().SaveGame();

	}
	
	/// <summary>
	/// Like the other slot lists, this builds a fresh list on each call, so a caller may change it
	/// without affecting later calls. The names are load paths that getItem passes to
	/// AssetLoader.Load.
	/// </summary>
	private List<string> getRings() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyRingObject");	
		items.Add("A4_MageRingObject");
		items.Add("A3_RogueRingObject");
		items.Add("A2_WarriorRingObject");

		items.Add("A8_XPRingObject");
		items.Add("A6_SneakyRingObject");
		items.Add("A7_ShieldRingObject");
		items.Add("A10_ProtectRingObject");
		
		items.Add("A5_GoldRingObject");
		items.Add("A9_SpeedRingObject");
		return items;
	}
	
	/// <summary>
	/// getItemsOfType uses this list for the Necklace slot.
	/// </summary>
	private List<string> getKnecklaces() {
		List<string> items = new List<string>();

		items.Add("B6_LowAlphaPendantObject");
		items.Add("B3_MedievalPendantObject");
		items.Add("B4_MayanPendantObject");
		items.Add("B2_EgyptPendantObject");
		items.Add("B5_AsianPendantObject");
		items.Add("B1_EmptyPendantObject");
		return items;
	}
	
	/// <summary>
	/// The order here is only lookup order, since getItemsOfType sorts its result afterwards.
	/// </summary>
	private List<string> getHeads() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyHeadObject");
		items.Add("B1_HelmetObject");
		items.Add("G2_MageHatObject");
		items.Add("B2_ElementalHelm1Object");
		items.Add("F3_BlackhornHelmObject");
		items.Add("C1_PotHelmObject");
		items.Add("F1_RedhornHelmObject");
		items.Add("E1_SuperheroMaskObject");
		items.Add("D1_TemplarHelmObject");
		items.Add("C2_TopHatObject");
		items.Add("A3_WizardHatObject");
		items.Add("F2_ClownWigObject");
		items.Add("D2_BattlemageHelm1Obejct");
		items.Add("E2_BunnyHood1Object");
		items.Add("A2_HelmDuster1Object");
		items.Add("G3_TruckerHatObject");
		items.Add("G1_GasMaskObject");
		return items;
	}
	
	private List<string> getEyes() {
		List<string> items = new List<string>();
		items.Add("A1_Eye1Object");
		items.Add("A2_Eye2Object");
		items.Add("A3_Eye3Object");
		items.Add("A4_Eye4Object");
		items.Add("A5_Eye5Object");
		items.Add("A6_Eye6Object");
		items.Add("A7_Eye7Object");
		items.Add("A8_Eye8Object");
		items.Add("A9_Eye9Object");
		return items;
	}
	
	private List<string> getEyebrows() {
		List<string> items = new List<string>();
		items.Add("B1_Eyebrows1Object");		
		items.Add("B2_Eyebrows2Object");
		items.Add("B3_Eyebrows3Object");
		items.Add("B4_Eyebrows4Object");
		items.Add("B5_Eyebrows5Object");
		items.Add("B6_Eyebrows6Object");
		items.Add("B7_Eyebrows7Object");
		items.Add("B8_Eyebrows8Object");
		items.Add("B9_Eyebrows9Object");
		return items;
	}
	
	/// <summary>
	/// The order starts at 7 and wraps to 1, but it has no effect on getItemsOfType, which sorts
	/// after the lookups.
	/// </summary>
	private List<string> getMouths() {
		List<string> items = new List<string>();
		items.Add("C7_Mouth7Object");		
		items.Add("C8_Mouth8Object");
		items.Add("C9_Mouth9Object");
		items.Add("C1_Mouth1Object");
		items.Add("C2_Mouth2Object");
		items.Add("C3_Mouth3Object");
		items.Add("C4_Mouth4Object");
		items.Add("C5_Mouth5Object");
		items.Add("C6_Mouth6Object");
		return items;
	}

	private List<string> getShields() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyShieldObject");

		items.Add("A3_BasicShieldObject");
		items.Add("A2_TrashShieldObject");
		items.Add("A4_RiotShieldObject");
		return items;
	}
	
	private List<string> getTorsos() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyTorsoObject");
		items.Add("B1_LeatherArmorObject");
		items.Add("G2_MageRobeObject");
		items.Add("D2_BattlemageChest1Object");
		items.Add("F3_CardboardBoxObject");
		items.Add("G1_ChainmailObject");
		items.Add("B2_ElementalRobe1Object");
		items.Add("A3_ExplorerShirtObject");
		items.Add("F2_HospitalGownObject");
		items.Add("F1_NakedBarrelObject");
		items.Add("D1_TemplarArmorObject");
		items.Add("C2_TuxJacket1Object");
		items.Add("E2_Bunnybody1Object");
		items.Add("E1_Superherobody1Object");
		items.Add("A2_Iheartmaze1Object");
		items.Add("C1_Apron1Object");
		items.Add("A4_WizardRobe1Object");
		return items;
	}

	/// <summary>
	/// Unlike the other slot lists, order here affects a result: a weapon's position decides ties
	/// in GetFavoriteWeapon, so reordering this list can change which weapon is returned.
	/// </summary>
	private List<string> getWeapons() {
		List<string> items = new List<string>();
		items.Add("A1_FistObject");
		items.Add("C1_Scepter1Object");
		items.Add("A5_2HSword1Object");
		items.Add("A3_Dagger1Object");
		items.Add("A2_BasicSwordObject");
		items.Add("A4_Bat1Object");
		items.Add("C2_Firewand1Object");
		items.Add("C3_ElectricWand1Object");
		items.Add("E4_PoliceBatonObject");
		items.Add("E1_HammerCarpenter");
		items.Add("F1_PlungerObject");
		items.Add("A6_ASword1Object");
		items.Add("B2_Spear1Object");
		items.Add("B3_Polearm1Object");
		items.Add("B1_Pitchfork1Object");
		items.Add("D1_Crayon1Object");
		items.Add("D2_Candycane1Object");
		items.Add("B4_ASpear1Object");
		items.Add("C4_Staff1Object");
		items.Add("E5_BoxingGloveObject");
		items.Add("F4_TabletObject");
		items.Add("F2_CatGloveObject");
		items.Add("F3_ElephantBoneObject");
		items.Add("E3_FeatherObject");
		items.Add("E2_SpinalWandObject");
		items.Add("E6_KnifeObject");
		return items;
	}
	
	private List<string> getHands() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyHandsObject");
		items.Add("G1_FireGloves1Object");
		items.Add("B1_LeatherGlove1Object");
		items.Add("B2_MageGlove1Object");
		items.Add("F1_PurpleGlove1Object");
		items.Add("D1_TemplarGlove1Object");
		items.Add("C2_WhiteGlove1Object");
		items.Add("C1_YellowGlove1Object");
		items.Add("D2_BattlemageGloves1Object");
		items.Add("F2_HulkGlovesObject");
		items.Add("E1_SuperheroGloves1Object");
		items.Add("E2_Bunnygloves1Object");
		items.Add("A2_FingerlessGloves1Object");
		items.Add("A3_WizardGloves1Object");
		return items;
	}
	
	private List<string> getFeet() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyFeetObject");
		items.Add("B1_BootsObject");
		items.Add("E2_ShoesBunny1Object");
		items.Add("C2_ShoesDress1Object");
		items.Add("C1_FrogShoes1Object");
		items.Add("A3_ShoesHiking1Object");
		items.Add("A4_ShoesSlippers1Object");
		items.Add("E1_ShoesSuperhero1Object");
		items.Add("D1_ShoesTemplar1Object");
		items.Add("D2_BattlemageBoots1Object");
		items.Add("F2_HighheelsObject");
		items.Add("F1_SocksObject");
		items.Add("A2_BlueSneakers1Object");
		items.Add("B2_ShoesMage1Object");
		return items;
	}
	
	/// <summary>
	/// The empty placeholder comes last here, not first as in most other slot lists; after
	/// getItemsOfType sorts, that position makes no difference.
	/// </summary>
	private List<string> getLegs() {
		List<string> items = new List<string>();
		items.Add("C2_BlackPantsObject");
		items.Add("F3_BoxerShortsObject");
		items.Add("A4_Underrobe1Object");
		items.Add("F1_SSSRPantsObject");
		items.Add("F2_SullpantsObject");
		items.Add("C1_Flowerpants1Object");
		items.Add("A3_ExplorerPants1Object");
		items.Add("E1_SuperheroPants1Object");
		items.Add("E2_Bunnypants1Object");
		items.Add("D1_TemplarGreaves1Object");
		items.Add("A2_Shorts1Object");
		items.Add("B1_LeatherPants1Object");
		items.Add("B2_ElementalPants1Object");
		items.Add("A1_EmptyPantsObject");
		items.Add("D2_Battlemagepants1Object");
		return items;
	}

	/// <summary>
	/// Flat list that repeats many of the names in the slot lists and adds others that no slot list
	/// holds; like the slot lists, it builds a fresh list on each call.
	/// </summary>
	private List<string> getAllItems() {
		List<string> items = new List<string>();
		items.Add("A1_EmptyFeetObject");
		items.Add("A1_EmptyHandsObject");
		items.Add("A1_EmptyHeadObject");
		items.Add("A1_EmptyShieldObject");
		items.Add("A1_FistObject");
		items.Add("A1_EmptyTorsoObject");
		items.Add("A1_EmptyRingObject");
		items.Add("C1_Scepter1Object");
		items.Add("A5_2HSword1Object");
		items.Add("A3_Dagger1Object");
		items.Add("B1_BootsObject");
		items.Add("B1_LeatherArmorObject");
		items.Add("B1_HelmetObject");
		items.Add("G2_MageHatObject");
		items.Add("A3_BasicShieldObject");
		items.Add("A4_MageRingObject");
		items.Add("A3_RogueRingObject");
		items.Add("A2_WarriorRingObject");
		items.Add("A2_BasicSwordObject");
		items.Add("2HSword2Object");
		items.Add("G2_MageRobeObject");
		items.Add("A4_Bat1Object");
		items.Add("C2_Firewand1Object");
		items.Add("C3_ElectricWand1Object");
		items.Add("E4_PoliceBatonObject");
		items.Add("E1_HammerCarpenter");
		items.Add("Polearm5Object");
		items.Add("F1_PlungerObject");
		items.Add("A2_TrashShieldObject");
		items.Add("A4_RiotShieldObject");
		items.Add("Bat2Object");
		items.Add("Bat5Object");
		items.Add("Bat3Object");
		items.Add("Bat4Obejct");
		items.Add("A6_ASword1Object");
		items.Add("ASword2Object");
		items.Add("ASword3Object");
		items.Add("ASword4Object");
		items.Add("ASword5Object");
		items.Add("B2_Spear1Object");
		items.Add("Spear2Object");
		items.Add("Spear3Object");
		items.Add("Spear4Object");
		items.Add("Spear5Object");
		items.Add("B3_Polearm1Object");
		items.Add("Polearm2Object");
		items.Add("Polearm3Object");
		items.Add("Polearm4Object");
		items.Add("B1_Pitchfork1Object");
		items.Add("Pitchfork2Object");
		items.Add("Pitchfork3Object");
		items.Add("Pitchfork4Object");
		items.Add("Pitchfork5Object");
		items.Add("D1_Crayon1Object");
		items.Add("Crayon2Object");
		items.Add("Crayon3Object");
		items.Add("Crayon5Object");
		items.Add("Crayon4Object");
		items.Add("Crayon6Object");
		items.Add("Crayon7Object");
		items.Add("D2_Candycane1Object");
		items.Add("Candycane2Object");
		items.Add("Candycane3Object");
		items.Add("Candycane4Object");
		items.Add("Candycane5Object");
		items.Add("Scepter2Object");
		items.Add("Scepter3Object");
		items.Add("Scepter4Object");
		items.Add("Scepter5Object");
		items.Add("B4_ASpear1Object");
		items.Add("ASpear2Object");
		items.Add("ASpear3Object");
		items.Add("ASpear4Object");
		items.Add("ASpear5Object");
		items.Add("Dagger2Obejct");
		items.Add("Dagger3Object");
		items.Add("Dagger4Object");
		items.Add("Dagger5Object");
		items.Add("2HSword3Object");
		items.Add("2HSword4Object");
		items.Add("2HSword5Object");
		items.Add("Firewand2Object");
		items.Add("Firewand3Object");
		items.Add("Firewand4Object");
		items.Add("Firewand5Object");
		items.Add("ElectricWand2Object");
		items.Add("ElectricWand3Object");
		items.Add("ElectricWand4Object");
		items.Add("ElectricWand5Object");
		items.Add("C4_Staff1Object");
		items.Add("Staff2Object");
		items.Add("Staff3Object");
		items.Add("Staff4Object");
		items.Add("Staff5Object");
		items.Add("E5_BoxingGloveObject");
		items.Add("F4_TabletObject");
		items.Add("F2_CatGloveObject");
		items.Add("F3_ElephantBoneObject");
		items.Add("E3_FeatherObject");
		items.Add("B2_ElementalHelm1Object");
		items.Add("E2_SpinalWandObject");
		items.Add("F3_BlackhornHelmObject");
		items.Add("GoldHelmObject");
		items.Add("C1_PotHelmObject");
		items.Add("F1_RedhornHelmObject");
		items.Add("E1_SuperheroMaskObject");
		items.Add("D1_TemplarHelmObject");
		items.Add("C2_TopHatObject");
		items.Add("A3_WizardHatObject");
		items.Add("C7_Mouth7Object");		
		items.Add("C8_Mouth8Object");
		items.Add("C9_Mouth9Object");
		items.Add("C2_BlackPantsObject");
		items.Add("Battlemagepants2Object");
		items.Add("G1_FireGloves1Object");
		items.Add("B1_LeatherGlove1Object");
		items.Add("B2_MageGlove1Object");
		items.Add("F1_PurpleGlove1Object");
		items.Add("D1_TemplarGlove1Object");
		items.Add("C2_WhiteGlove1Object");
		items.Add("C1_YellowGlove1Object");
		items.Add("LeatherGlove2Object");
		items.Add("WhiteGlove2Object");
		items.Add("YellowGlove2Object");
		items.Add("TopHat2Object");
		items.Add("HelmDuster2Object");
		items.Add("WizardHat2Object");
		items.Add("E2_ShoesBunny1Object");
		items.Add("C2_ShoesDress1Object");
		items.Add("C1_FrogShoes1Object");
		items.Add("A3_ShoesHiking1Object");
		items.Add("B6_LowAlphaPendantObject");
		items.Add("A4_ShoesSlippers1Object");
		items.Add("E1_ShoesSuperhero1Object");
		items.Add("D1_ShoesTemplar1Object");
		items.Add("F3_BoxerShortsObject");
		items.Add("F2_ClownWigObject");
		items.Add("SoldierBoots2Object");
		items.Add("A8_XPRingObject");
		items.Add("A6_SneakyRingObject");
		items.Add("A7_ShieldRingObject");
		items.Add("A10_ProtectRingObject");
		items.Add("B3_MedievalPendantObject");
		items.Add("B4_MayanPendantObject");
		items.Add("A5_GoldRingObject");
		items.Add("A9_SpeedRingObject");
		items.Add("B2_EgyptPendantObject");
		items.Add("B5_AsianPendantObject");
		items.Add("E6_KnifeObject");
		items.Add("D2_BattlemageGloves1Object");
		items.Add("F2_HulkGlovesObject");
		items.Add("E1_SuperheroGloves1Object");
		items.Add("D2_BattlemageBoots1Object");
		items.Add("F2_HighheelsObject");
		items.Add("F1_SocksObject");
		items.Add("D2_BattlemageChest1Object");
		items.Add("F3_CardboardBoxObject");
		items.Add("G1_ChainmailObject");
		items.Add("B2_ElementalRobe1Object");
		items.Add("A3_ExplorerShirtObject");
		items.Add("F2_HospitalGownObject");
		items.Add("F1_NakedBarrelObject");
		items.Add("D1_TemplarArmorObject");
		items.Add("C2_TuxJacket1Object");
		items.Add("D2_BattlemageHelm1Obejct");
		items.Add("A4_Underrobe1Object");
		items.Add("F1_SSSRPantsObject");
		items.Add("F2_SullpantsObject");
		items.Add("C1_Flowerpants1Object");
		items.Add("A3_ExplorerPants1Object");
		items.Add("E1_SuperheroPants1Object");
		items.Add("E2_Bunnypants1Object");
		items.Add("E2_BunnyHood1Object");
		items.Add("E2_Bunnybody1Object");
		items.Add("E1_Superherobody1Object");
		items.Add("E2_Bunnygloves1Object");
		items.Add("A2_BlueSneakers1Object");
		items.Add("A2_Iheartmaze1Object");
		items.Add("C1_Apron1Object");
		items.Add("D1_TemplarGreaves1Object");
		items.Add("A2_Shorts1Object");
		items.Add("B1_LeatherPants1Object");
		items.Add("A2_FingerlessGloves1Object");
		items.Add("A4_WizardRobe1Object");
		items.Add("A3_WizardGloves1Object");
		items.Add("A2_HelmDuster1Object");
		items.Add("WizardGloves2Object");
		items.Add("ShoesHiking2Object");
		items.Add("ShoesSlippers2Object");
		items.Add("Underrobe2Object");
		items.Add("ExplorerShirt2Object");
		items.Add("WizardRobe2Object");
		items.Add("M-1-Object");
		items.Add("M-2-Object");
		items.Add("M-3-Object");
		items.Add("M-4-Object");
		items.Add("M-5-Object");
		items.Add("Y-5-Object");
		items.Add("Y-4-Object");
		items.Add("Y-3-Object");
		items.Add("Y-2-Object");
		items.Add("Y-1-Object");
		items.Add("E-5-Object");
		items.Add("E-4-Object");
		items.Add("E-3-Object");
		items.Add("E-2-Object");
		items.Add("E-1-Object");
		items.Add("A-5-Object");
		items.Add("A-4-Object");
		items.Add("A-3-Object");
		items.Add("A-2-Object");
		items.Add("A-1-Object");
		items.Add("Al-5-Object");
		items.Add("Al-4-Object");
		items.Add("Al-3-Object");
		items.Add("Al-2-Object");
		items.Add("Al-1-Object");
		items.Add("ExplorerPants2Object");
		items.Add("B2_ElementalPants1Object");
		items.Add("A1_Eye1Object");
		items.Add("A2_Eye2Object");
		items.Add("A3_Eye3Object");
		items.Add("A4_Eye4Object");
		items.Add("A5_Eye5Object");
		items.Add("A6_Eye6Object");
		items.Add("A7_Eye7Object");
		items.Add("A8_Eye8Object");
		items.Add("A9_Eye9Object");
		items.Add("B1_Eyebrows1Object");		
		items.Add("B2_Eyebrows2Object");
		items.Add("B3_Eyebrows3Object");
		items.Add("B4_Eyebrows4Object");
		items.Add("B5_Eyebrows5Object");
		items.Add("B6_Eyebrows6Object");
		items.Add("B7_Eyebrows7Object");
		items.Add("B8_Eyebrows8Object");
		items.Add("B9_Eyebrows9Object");
		items.Add("C1_Mouth1Object");
		items.Add("C2_Mouth2Object");
		items.Add("C3_Mouth3Object");
		items.Add("C4_Mouth4Object");
		items.Add("C5_Mouth5Object");
		items.Add("C6_Mouth6Object");
		items.Add("TemplarChest2Object");
		items.Add("TemplarBoots2Obejct");
		items.Add("TemplarGlove2Object");
		items.Add("TemplarHelm2Object");
		items.Add("TemplarPants2Object");
		items.Add("TuxPants2Object");
		items.Add("FingerlessGloves2Object");
		items.Add("MageGlove2Object");
		items.Add("ShoesDress2Object");
		items.Add("TuxJacket2Object");
		items.Add("SuperheroMask2Object");
		items.Add("SuperheroPants2Object");
		items.Add("Superherobody2Object");
		items.Add("A1_EmptyPantsObject");
		items.Add("PotHelm2Object");
		items.Add("Bunnypants2Object");
		items.Add("ElementalPants2Object");
		items.Add("Flowerpants2Object");
		items.Add("LeatherPants2Object");
		items.Add("Apron2Object");
		items.Add("BattlemageChest2Object");
		items.Add("Bunnybody2Object");
		items.Add("ElementalRobe2Object");
		items.Add("LeatherArmor2Object");
		items.Add("Bunnygloves2Object");
		items.Add("SuperheroGloves2Object");
		items.Add("BunnyHood2Object");
		items.Add("G3_TruckerHatObject");
		items.Add("BattlemageBoots2Object");
		items.Add("ShoesBunny2Object");
		items.Add("FrogShoes2Object");
		items.Add("ShoesMage2Object");
		items.Add("ShoesSuperhero2Object");
		items.Add("Iheartmaze2Object");
		items.Add("Shorts2Object");
		items.Add("Sneakers2Object");
		items.Add("BattlemageGloves2Object");
		items.Add("BattlemageHelm2Object");
		items.Add("D2_Battlemagepants1Object");
		items.Add("B1_EmptyPendantObject");
		items.Add("ElementalHelm2Object");
		return items;
	}
}
