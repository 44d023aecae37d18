/*
 * Offers a static entry point for loading the current user's friends list.
 */
using UnityEngine;
using Gree.Unity ;

public class LoadCurrentUserFriendsList {
	#region Public Functions
	public static void LoadFriendsListForCurrentUser() {
	}
	#endregion
}
