/*
 * Wires OpenFeint events into the game from an object that persists across scenes. Start builds
 * the leaderboard id table and then subscribes the handlers. Login requests the friends list,
 * friends-scores results become SocialUsers handed to the current user, and game-feed show and
 * hide move the home panel. Four static callbacks report the outcome of Facebook and Twitter
 * logins and posts as in-game notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gree.Unity;

public class OpenFeintHandler : MonoBehaviour {
	
	private void Awake () {
		// Keeps this object across scene loads, so the handlers registered in Start stay on a
		// living object.
		DontDestroyOnLoad(gameObject);
	}
	
	public static FacebookLoginCallback _facebookLoginCallback = new FacebookLoginCallback();
	public static TwitterLoginCallback _twitterLoginCallback = new TwitterLoginCallback();
	public static FacebookPostCallback _facebookPostCallback = new FacebookPostCallback();
	public static TwitterPostCallback _twitterPostCallback = new TwitterPostCallback();
	
	public class FacebookLoginCallback : Gree.Unity.BasicCallback {
	    public override void OnSucceed() {
	        OpenFeint.InGameNotification("Facebook login successful!");
	    }
	 
	    public override void OnError() {
	        OpenFeint.InGameNotification("Facebook login failed.");
	    }
	 
	    public override void OnCancel() {
	        OpenFeint.InGameNotification("Facebook login canceled.");
	    }
	}
	 
	public class TwitterLoginCallback : Gree.Unity.BasicCallback {
	    public override void OnSucceed() {
	        OpenFeint.InGameNotification("Twitter login successful!");
	    }
	 
	    public override void OnError() {
	        OpenFeint.InGameNotification("Twitter login failed.");
	    }
	 
	    public override void OnCancel() {
	        OpenFeint.InGameNotification("Twitter login canceled.");
	    }
	}
	
	public class FacebookPostCallback : Gree.Unity.BasicCallback {
	    public override void OnSucceed() {
	        OpenFeint.InGameNotification("Facebook post successful!");
	    }
	 
	    public override void OnError() {
	        OpenFeint.InGameNotification("Facebook post failed.");
	    }
	 
	    public override void OnCancel() {
	        OpenFeint.InGameNotification("Facebook post canceled.");
	    }
	}
	 
	public class TwitterPostCallback : Gree.Unity.BasicCallback {
	    public override void OnSucceed() {
	        OpenFeint.InGameNotification("Twitter post successful!");
	    }
	 
	    public override void OnError() {
	        OpenFeint.InGameNotification("Twitter post failed.");
	    }
	 
	    public override void OnCancel() {
	        OpenFeint.InGameNotification("Twitter post canceled.");
	    }
	}
	
	/// <summary>
	/// The table setup comes before the subscriptions because LoadScores and LoadStatStringInto
	/// call ContainsKey on MazeLeaderboardID.id.
	/// </summary>
	private void Start () {

		// Don't forget to call this function!
		MazeLeaderboardID.initDictionary();
		
		CallbackFetcherOpenFeint.OnUserLoggedInToOF += new CallbackFetcherOpenFeint.UserLogInEventHandler(LogInHandler);
		CallbackFetcherOpenFeint.OnUserLoggedOutOfOF += new CallbackFetcherOpenFeint.UserLogInEventHandler(LogOutHandler);
		CallbackFetcherOpenFeint.OnFriendsScoresLoaded += new CallbackFetcherOpenFeint.FriendsScoresLoaded(FriendsScoresHandler);
		CallbackFetcherOpenFeint.OnGameFeedShown += new CallbackFetcherOpenFeint.GameFeedShown(GameFeedShownHandler);
		CallbackFetcherOpenFeint.OnGameFeedHid += new CallbackFetcherOpenFeint.GameFeedHid(GameFeedHidHandler);
	}

	private void LogInHandler (string userID) {
		Debug.Log("User " + userID + " logged in successfully!");
		
		OpenFeint.GetFriendsList();
	}
	
	private void LogOutHandler (string userID) {
		Debug.Log("User " + userID + " logged out!");
	}
	
	/// <summary>
	/// Each entry must be a Hashtable holding a "user" Hashtable with "name", "id" and
	/// "profilePictureUrl" strings, plus a "blob" string. Any other type fails the casts with
	/// InvalidCastException.
	/// </summary>
	private void FriendsScoresHandler (ArrayList scores) {
		Debug.Log("OpenFeintHandler: There are " + scores.Count + " scores");
		List<SocialUser> friends = new List<SocialUser>();
		
		foreach (var entry in scores) {
			Hashtable score = (Hashtable)entry;
			Hashtable user = (Hashtable)score["user"];

			string userName = (string)user["name"];
			string userID = (string)user["id"];
			string profilePicURL = (string)user["profilePictureUrl"];
			
			Debug.Log("Found friend! " + userName + " with profile pic " + profilePicURL);
			
			string blob = (string)score["blob"];			// This is the blob uploaded with the score
			
			Debug.Log("Got blob: " + blob);
			
			// SetInfo starts a profile picture download, and SetStatString parses the blob as the
			// friend's stats and raises StatsLoaded.
			SocialUser newUser = SocialUser.CreateUser();
			newUser.SetInfo(userName, userID, profilePicURL);
			newUser.SetStatString(blob);
			friends.Add(newUser);
		}
		
		// An empty result leaves the current friends unchanged. Passing an empty list to
		// SetFriends would remove every existing friend, since none of their names would be found.
		if (friends.Count > 0) {
			GameManager.GetCurrentUser().SetFriends(friends);
		}
	}
	
	public void GetAndClearFriends () {
		
	}
	
	/// <summary>
	/// Moves the home panel up while the feed shows; GameFeedHidHandler moves it back down.
	/// </summary>
	private void GameFeedShownHandler () {
		HomePanel.GetInstance().MoveUp();
		
		Debug.Log("Game feed shown");
	}
	
	private void GameFeedHidHandler () {
		HomePanel.GetInstance().MoveDown();
		
		Debug.Log("Game feed hid");
	}
}
