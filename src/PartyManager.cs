/*
 * Keeps up to four slotted friends in a single shared party and turns the party size into an XP
 * bonus. Init adds a passive XPIncrease ability to the current player, and every change to the
 * slotted list calls ResetPassiveAbility to set its value. PopulateParty rebuilds the party from
 * the party1 to party4 PlayerPrefs keys, and saveParty writes the names back. Friends are matched
 * by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyManager : MonoBehaviour, ISocialUserEventHandler {
	public const int MAX_SLOTTABLE = 4;
	
	private static PartyManager _instance;
	
	private PassiveAbility _bonusAbility;

	private List<SocialUser> _slottedFriends;
	
	public bool _partyChangedSize;
	#region Public Functions
	public static void CreateInstance () {
		// Only the first call instantiates the prefab; later calls keep the existing instance.
		if (_instance == null) {
			GameObject obj = (GameObject)(GameObject.Instantiate(AssetLoader.Load("Managers/PartyManager", typeof(GameObject))));
			_instance = obj.GetComponent<PartyManager>();
			_instance.Init();
		}
	}
	
	public static PartyManager GetInstance () {
		return _instance;
	}
	
	public static bool Exists () {
		return _instance != null;
	}
	
	public void Init () {
		_bonusAbility = new PassiveAbility();
		_bonusAbility._abilityType = PassiveAbilityType.XPIncrease;
		_bonusAbility._value = 0;
		GameManager.GetCurrentPlayer().AddPassiveAbility(_bonusAbility);
		
		_slottedFriends = new List<SocialUser>();
		
		DontDestroyOnLoad(gameObject);
	}
	
	public bool HandleUserEvent (SocialUserEvent e) {
		switch (e.GetEventType()) {
			case SocialUserEventType.FriendsLoaded :
				break;
		}
		
		return false;
	}
	
	public void InitializeWithUser (SocialUser user) {
		user.AddListenerImmediate(this);
		
		// Populate the party from saved info if possible, then after it's populated let's save the party
		if (user.HasFriends()) {
			PopulateParty();
		}
	}
	
	public void PopulateParty () {
		// The defaults tell the cases apart. A missing party1 yields "NULL", so the first
		// slottable friends fill the party. "EMPTY", which saveParty writes when there are no
		// friends, leaves the party empty. Any other value is a name to look up.
		string user1 = PlayerPrefs.GetString("party1", "NULL");
		string user2 = PlayerPrefs.GetString("party2", "EMPTY");
		string user3 = PlayerPrefs.GetString("party3", "EMPTY");
		string user4 = PlayerPrefs.GetString("party4", "EMPTY");
		
		if (user1.Equals("NULL")) {
			SocialUser currentUser = GameManager.GetCurrentUser();
			
			_slottedFriends.Clear();
			if (currentUser.HasFriends()) {
				foreach (SocialUser friend in currentUser.GetFriends()) {
					if (friend.IsSlottable()) {
						_slottedFriends.Add(friend);
						// With six slottable friends, only the first four in list order join.
						if (_slottedFriends.Count >= MAX_SLOTTABLE) { break; }
					}
				}
			}
		} else if (!user1.Equals("EMPTY")) {
			// The list is not cleared here, so any names found are appended to whoever is already
			// slotted.
			trySlotFriend(user1);
			trySlotFriend(user2);
			trySlotFriend(user3);
			trySlotFriend(user4);
		}
		
		ResetPassiveAbility();
	}
	
	private void trySlotFriend (string userName) {
		if (_slottedFriends.Count >= MAX_SLOTTABLE) { return; }
		// Unknown names are skipped, and only the first friend with a matching name is added.
		if (userName.Equals("EMPTY")) { return; }
		
		foreach (SocialUser friend in GameManager.GetCurrentUser().GetFriends()) {
			if (friend.GetName().Equals(userName)) {
				_slottedFriends.Add(friend);
				return;
			}
		}
	}
	
	public void saveParty () {
		// All four keys are reset first, so with two slotted friends, party3 and party4 read
		// "EMPTY".
		PlayerPrefs.SetString("party1", "EMPTY");
		PlayerPrefs.SetString("party2", "EMPTY");
		PlayerPrefs.SetString("party3", "EMPTY");
		PlayerPrefs.SetString("party4", "EMPTY");
		
		if (_slottedFriends.Count > 0) {
			PlayerPrefs.SetString("party1", _slottedFriends[0].GetName());
		}
		
		if (_slottedFriends.Count > 1) {
			PlayerPrefs.SetString("party2", _slottedFriends[1].GetName());
		}
		
		if (_slottedFriends.Count > 2) {
			PlayerPrefs.SetString("party3", _slottedFriends[2].GetName());
		}
		
		if (_slottedFriends.Count > 3) {
			PlayerPrefs.SetString("party4", _slottedFriends[3].GetName());
		}
	}
	
	public void SlotFriend (SocialUser user) {
		if (_slottedFriends.Count < MAX_SLOTTABLE) {
			_slottedFriends.Add(user);
		}
		ResetPassiveAbility();
	}
	
	public void UnSlotFriend (SocialUser user) {
		// Removes the first name match. Breaking right after Remove stops the foreach before the
		// changed list would make it throw.
		foreach (SocialUser friend in _slottedFriends) {
			if (friend.GetName().Equals(user.GetName())) {
				_slottedFriends.Remove(friend);
				break;
			}
		}
		ResetPassiveAbility();
	}
	
	public List<SocialUser> GetSlottedFriends () {
		return _slottedFriends;
	}
	
	public int GetNumFriendsSlotted () {
		return _slottedFriends.Count;
	}
	
	public bool HasSlottedFriends () {
		return GetNumFriendsSlotted() > 0;
	}
	
	public SocialUser GetNextFriendToUse () {
		if (HasSlottedFriends()) {
			return _slottedFriends[0];
		}
		
		return null;
	}
	
	/// <summary>
	/// Call this only when HasSlottedFriends is true; an empty party leaves useIt null, and UseNow
	/// throws.
	/// </summary>
	public void UseNextFriend (System.TimeSpan timeDisabled) {
		SocialUser useIt = GetNextFriendToUse();
		
		useIt.UseNow(System.DateTime.Now.Add(timeDisabled));
		_slottedFriends.Remove(useIt);
		
		ResetPassiveAbility();
	}
	
	public void UseAFriend (SocialUser friend, System.TimeSpan timeDisabled) {
		friend.UseNow(System.DateTime.Now.Add(timeDisabled));
		_slottedFriends.Remove(friend);
		
		_partyChangedSize = true;
		
		ResetPassiveAbility();
	}
	
	public bool IsFriendSlotted (SocialUser friend) {
		foreach (SocialUser slotted in _slottedFriends) {
			if (slotted.GetName().Equals(friend.GetName())) {
				return true;
			}
		}
		
		return false;
	}
	
	public void ResetPassiveAbility () {
		// Example: three slotted friends give 0.025 * 3 = 0.075, and an empty party gives 0.
		_bonusAbility._value = 0.025f * GetNumFriendsSlotted();
	}
	#endregion
}
