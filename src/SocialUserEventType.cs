/*
 * Names the kinds of social user events, valued 0 to 4 in declared order.
 */
using UnityEngine;

public enum SocialUserEventType {
    FriendLoaded,
    FriendRemoved,
    StatsLoaded,
    ProfilePicLoaded,
    FriendsLoaded
}
