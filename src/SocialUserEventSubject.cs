using UnityEngine;

/// <summary>
/// Sends events to ISocialUserEventHandler observers.
/// </summary>
public class SocialUserEventSubject : EventSubject<ISocialUserEventHandler> {
	#region Protected Functions
	/// <summary>
	/// Sends the game event to an observer.
	/// </summary>
	/// <param name="observer">The observer.</param>
	/// <param name="e">The event.</param>
	protected override void DoNotify (ISocialUserEventHandler observer, GameEvent e) {
		// The direct cast throws if any other GameEvent type is passed in, so only
		// SocialUserEvents may be sent through this subject.
		SocialUserEvent socialEvent = (SocialUserEvent)e;
		observer.HandleUserEvent(socialEvent);
	}
	#endregion
}
