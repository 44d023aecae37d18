using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A network user with a friends list, parsed stats, a profile picture and a cooldown; listeners
/// receive events when any of these change.
/// </summary>
public class SocialUser : SocialUserEventSubject {
	#region Private Variables
	private string _userID;
	private string _name;
	private string _profilePictureURL;
	private Texture2D _profileImage;
	
	private List<SocialUser> _friends;
	
	private string _statString;
	private PlayerStatData _statData;
	
	private System.DateTime _nextUseTime;
	#endregion
	
	#region Public Functions
	/// <summary>
	/// Default constructor.
	/// </summary>
	public SocialUser () {
	}
	
	/// <summary>
	/// Creates a user from its prefab.
	/// </summary>
	/// <returns>The created user.</returns>
	public static SocialUser CreateUser () {
		// Always create users through CreateUser; the constructor alone leaves the lists and stat
		// data null.
		GameObject obj = (GameObject)GameObject.Instantiate(AssetLoader.Load("Miscellaneous/SocialUser", typeof(GameObject)));
		SocialUser user = obj.GetComponent<SocialUser>();
		user.Initialize();
		return user;
	}
	
	/// <summary>
	/// Initializes this User's fields so they aren't null.
	/// </summary>
	private void Initialize () {
		InitializeSubject();
		
		_friends = new List<SocialUser>();
		
		// The placeholder picture means HasProfilePic is true even before a download finishes.
		_profileImage = (Texture2D)AssetLoader.Load("Textures/BlankUserPic", typeof(Texture2D));
		
		_name = "No name";
		
		// Tick 0 is in the past, so a new user is usable at once.
		_nextUseTime = new System.DateTime(0);
		
		_statData = ScriptableObject.CreateInstance<PlayerStatData>();
		
		// Users persist across scenes and are never destroyed here.
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Sets this user's info.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="imageURL">Image URL.</param>
	public void SetInfo (string name, string id, string imageURL) {
		_name = name;
		_userID = id;
		_profilePictureURL = imageURL;
		
		// Each call starts a new download, including loading from cache.
		DownloadProfilePicture();
	}
	
	/// <summary>
	/// Adds a friend.
	/// </summary>
	/// <param name="friend">The friend to add.</param>
	/// <returns>Returns whether we added the friend or they already existed.</returns>
	public bool AddFriend (SocialUser friend) {
		// Friends are keyed by display name, so a friend with the local player's name is left out.
		if (friend.GetName().Equals(OpenFeint.localUserName)) {
			// Don't add myself!
			return false;
		}
		
		SocialUser oldFriend = GetFriendNamed(friend.GetName());
		
		if (oldFriend != null) {
			// New friend replaces old one with the same name
			Debug.Log("Updating friend");
			
			int index = _friends.IndexOf(oldFriend);
			
			// The friend is replaced in place without any event, and false is returned as if
			// nothing was added.
			_friends[index] = friend;
			
			return false;
		}
		
		_friends.Add(friend);
		
		SocialUserEvent e = ScriptableObject.CreateInstance<SocialUserEvent>();
		e.Init(SocialUserEventType.FriendLoaded);
		e.SetSource(this);
		e.SetObject(friend);
		
		NotifyListeners(e, true);
		
		return true;
	}
	
	/// <summary>
	/// Removes a friend and sends a new event.
	/// </summary>
	/// <param name="friend">The friend to remove.</param>
	public void RemoveFriend (SocialUser friend) {
		SocialUserEvent e = ScriptableObject.CreateInstance<SocialUserEvent>();
		e.Init(SocialUserEventType.FriendRemoved);
		e.SetSource(this);
		e.SetObject(friend);
		
		// Listeners are told before the removal, so the friend is still in the list while they
		// handle it.
		NotifyListeners(e, true);
		
		_friends.Remove(friend);
	}
	
	/// <summary>
	/// Sets the friends to these new friends.
	/// </summary>
	/// <param name="friends">The new friends list.</param>
	public void SetFriends (List<SocialUser> friends) {
		// Clear out the old friends
		
		if (HasFriends()) {
			List<SocialUser> remove = new List<SocialUser>();
			foreach (SocialUser friend in _friends) {
				bool found = false;
				foreach (SocialUser newFriend in friends) {
					// The old list is matched to the new one by name, and those missing are
					// removed first. New ones are then added; names already known are replaced
					// with no event.
					if (newFriend.GetName() == friend.GetName()) {
						found = true;
						break;
					}
				}
				
				if (!found) {
					remove.Add(friend);
				}
			}
			
			foreach (SocialUser friend in remove) {
				RemoveFriend(friend);
			}
		}
		
		foreach (SocialUser friend in friends) {
			AddFriend(friend);
		}
		
		SocialUserEvent e = ScriptableObject.CreateInstance<SocialUserEvent>();
		e.Init(SocialUserEventType.FriendsLoaded);
		e.SetSource(this);
		// Sent last, after all FriendLoaded and FriendRemoved events.
		e.SetObject(_friends);
		
		NotifyListeners(e, true);
	}
	
	/// <summary>
	/// Returns the profile pic URL.
	/// </summary>
	/// <returns>The profile pic URL.</returns>
	public string GetProfilePicURL () {
		return _profilePictureURL;
	}
	
	/// <summary>
	/// Returns the user's name.
	/// </summary>
	/// <returns>The user's name.</returns>
	public string GetName () {
		return _name;
	}
	
	/// <summary>
	/// Returns the user's ID.
	/// </summary>
	/// <returns>The user's ID string.</returns>
	public string GetUserID () {
		return _userID;
	}
	
	public string GetStatsString () {
		return _statString;
	}
	
	/// <summary>
	/// Sets the stat string.
	/// </summary>
	/// <param name="stats">The new stat string.</param>
	public void SetStatString (string stats) {
		_statString = stats;
		
		// The stats are parsed before StatsLoaded goes out, so handlers see the new data.
		_statData.InitializeWithStatString(_statString);
		
		SocialUserEvent e = ScriptableObject.CreateInstance<SocialUserEvent>();
		e.Init(SocialUserEventType.StatsLoaded);
		e.SetSource(this);
		e.SetObject(_statData);
		
		NotifyListeners(e, true);
	}
	
	/// <summary>
	/// Returns the stat data.
	/// </summary>
	/// <returns>The stat data.</returns>
	public PlayerStatData GetStatData () {
		return _statData;
	}
	
	/// <summary>
	/// Returns the next use time as it's stored in the user object.
	/// </summary>
	/// <returns>The time at which the user is usable.</returns>
	public System.DateTime GetNextUseTime () {
		return _nextUseTime;
	}
	
	/// <summary>
	/// Sets this user to be unusable until a certain point.
	/// </summary>
	/// <param name="nextUseTime"> When this user will be next usable.</param>
	public void UseNow (System.DateTime nextUseTime) {
		_nextUseTime = nextUseTime;
		// Every cooldown change saves the whole game.
		GameManager.GetInstance().SaveGame();
	}
	
	/// <summary>
	/// Returns true if this user is usable.
	/// </summary>
	/// <returns>Is the friend usable?</returns>
	public bool IsUsable () {
		return System.DateTime.Now > _nextUseTime;
	}
	
	/// <summary>
	/// Gets the number of days that have passed since the user last played the game.
	/// </summary>
	/// <returns>The number of days since last played.</returns>
	public int GetDaysSincePlayed () {
		// Truncated toward zero: 1.9 days gives 1. If no play date was parsed, the count is very
		// large.
		return (int)((System.DateTime.Now - _statData._lastPlay).TotalDays);
	}
	
	/// <summary>
	/// Determines whether this user is active.
	/// </summary>
	/// <returns><c>true</c> if this instance is active; otherwise, <c>false</c>.</returns>
	public bool IsActive () {
		// Active means played within the last 14 whole days, 14 included.
		return GetDaysSincePlayed() <= 14;
	}
	
	/// <summary>
	/// Returns true if the user is slottable into a party.
	/// </summary>
	/// <returns>Whether or not this user is eligible for party membership.</returns>
	public bool IsSlottable () {
		return IsActive() && IsUsable();
	}
	
	/// <summary>
	/// Caches all the information into the PlayerPrefs.
	/// </summary>
	public void CacheUser (int gameUserID) {
		// A user still holding the placeholder name from Initialize is not cached.
		if (GetName() == "No name") {
			return;
		}
		
		string prefix = "User_" + gameUserID;
		
		PlayerPrefs.SetString(prefix + "_name", GetName());
		PlayerPrefs.SetString(prefix + "_id", GetUserID());
		PlayerPrefs.SetString(prefix + "_pp", _profilePictureURL);
		PlayerPrefs.SetString(prefix + "_stats", _statString);
		// The round-trip format keeps the full date and time of the cooldown.
		PlayerPrefs.SetString(prefix + "_nu", _nextUseTime.ToString("o"));
	}
	
	/// <summary>
	/// Loads the user info from cache.
	/// </summary>
	public void LoadUserInfoFromCache (int gameUserID) {
		string prefix = "User_" + gameUserID;
		
		SetInfo(
			PlayerPrefs.GetString(prefix + "_name", string.Empty),
			PlayerPrefs.GetString(prefix + "_id", string.Empty),
			PlayerPrefs.GetString(prefix + "_pp", string.Empty));
		// A missing cache entry passes an empty string to the stat parser.
		SetStatString(PlayerPrefs.GetString(prefix + "_stats", string.Empty));
		// Parse depends on the current culture, and any unparsable value throws.
		_nextUseTime = System.DateTime.Parse(PlayerPrefs.GetString(prefix + "_nu", new System.DateTime(0).ToLongDateString()));
	}
	
	/// <summary>
	/// Downloads the profile picture.
	/// </summary>
	private void DownloadProfilePicture () {
		LoadProfilePic loader = LoadProfilePic.CreatePicLoader();
		loader.LoadPic(this);
	}
	
	/// <summary>
	/// Sets the profile pic.
	/// </summary>
	/// <param name="pic">Pic.</param>
	public void SetProfilePic (Texture2D pic) {
		_profileImage = pic;
		
		SocialUserEvent e = ScriptableObject.CreateInstance<SocialUserEvent>();
		e.Init(SocialUserEventType.ProfilePicLoaded);
		e.SetSource(this);
		e.SetObject(_profileImage);
		
		NotifyListeners(e, true);
	}
	
	/// <summary>
	/// Gets the profile pic.
	/// </summary>
	/// <returns>The profile pic.</returns>
	public Texture2D GetProfilePic () {
		return _profileImage;
	}
	
	/// <summary>
	/// Determines whether this instance has profile pic.
	/// </summary>
	/// <returns><c>true</c> if this instance has profile pic; otherwise, <c>false</c>.</returns>
	public bool HasProfilePic () {
		return _profileImage != null;
	}
	
	/// <summary>
	/// Determines whether this user has friends.
	/// </summary>
	/// <returns>Whether or not this user has friends.</returns>
	public bool HasFriends () {
		return _friends != null && _friends.Count > 0;
	}
	
	/// <summary>
	/// Determines whether this user has a friend.
	/// </summary>
	/// <returns>Whether or not this user has a friend named x.</returns>
	/// <param name="friendName">The friend's name to check for existence.</param>
	public bool HasFriendNamed (string friendName) {
		if (!HasFriends()) { return false; }
		
		foreach (SocialUser user in _friends) {
			if (user.GetName() == friendName) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns a friend that has a certain username.
	/// </summary>
	/// <returns>The friend with the username. Null if not found.</returns>
	/// <param name="friendName">The username to search for.</param>
	public SocialUser GetFriendNamed (string friendName) {
		if (!HasFriends()) { return null; }
		
		foreach (SocialUser user in _friends) {
			if (user.GetName() == friendName) {
				return user;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns a list of friends.
	/// </summary>
	/// <returns>Friends.</returns>
	public List<SocialUser> GetFriends () {
		return _friends;
	}
	
	/// <summary>
	/// Determines whether this user has friends in any region, landmark, or level.
	/// </summary>
	/// <returns>Whether this user has friends in this exact location.</returns>
	public bool HasFriendsIn (string region, string landmark, string level) {
		foreach (SocialUser user in _friends) {
			// A null argument matches any value, so all nulls match every friend. Throws if the
			// user was never initialized.
			if (user.GetStatData()._lastRegion == region || region == null) {
				if (user.GetStatData()._lastLandmark == landmark || landmark == null) {
					if (user.GetStatData()._lastMaze == level || level == null) {
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns all of the friends in a region, landmark, or level.
	/// </summary>
	/// <returns>A list of users in specified location.</returns>
	public List<SocialUser> GetFriendsIn (string region, string landmark, string level) {
		List<SocialUser> friendsInLocation = new List<SocialUser>();
		
		foreach (SocialUser user in _friends) {
			if (user.GetStatData()._lastRegion == region || region == null) {
				if (user.GetStatData()._lastLandmark == landmark || landmark == null) {
					if (user.GetStatData()._lastMaze == level || level == null) {
						friendsInLocation.Add(user);
					}
				}
			}
		}
		
		return friendsInLocation;
	}
	#endregion
}
