using UnityEngine;

/// <summary>
/// Carries a SocialUserEventType on top of the base GameEvent; call Init before sending it.
/// </summary>
public class SocialUserEvent : GameEvent {
	#region Private Variables
	private SocialUserEventType eventType;
	#endregion
	
	#region Public Functions
	/// <summary>
	/// Initializes this event.
	/// </summary>
	/// <param name="eType">The event type.</param>
	public void Init (SocialUserEventType eType) {
		eventType = eType;
	}
	
	/// <summary>
	/// Returns the event type of this event.
	/// </summary>
	/// <returns>The event type of this event.</returns>
	public SocialUserEventType GetEventType () {
		return eventType;
	}
	#endregion
}
