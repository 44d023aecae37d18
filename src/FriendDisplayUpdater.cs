using UnityEngine;

/// <summary>
/// Keeps one friend's level and activity text up to date, and destroys itself when the panel is
/// clicked.
/// </summary>
public class FriendDisplayUpdater : MonoBehaviour, ISocialUserEventHandler, IUIHandler {
	private SocialUser _user;
	private UserDisplay _displayPanel;
	private UITextElement _levelText;
	private UITextElement _friendActiveDateText;
	
	#region Public Functions
	/// <summary>
	/// Makes a template of this object.
	/// </summary>
	/// <returns>A new template of this object.</returns>
	public static FriendDisplayUpdater CreateUpdater () {
		GameObject obj = (GameObject)(GameObject.Instantiate(AssetLoader.Load("Miscellaneous/FriendDisplayUpdater", typeof(GameObject))));
		
		FriendDisplayUpdater createdObj = obj.GetComponent<FriendDisplayUpdater>();
		
		return createdObj;
	}
	
	/// <summary>
	/// Initializes the stat entry.
	/// </summary>
	public void Init () {
	}
	
	/// <summary>
	/// Initializes the updater with its fields.
	/// </summary>
	/// <param name="userToUse">The user to use.</param>
	/// <param name="display">The User display panel to use.</param>
	/// <param name="level">The user's text element.</param>
	/// <param name="friendActiveDate">Friend active date.</param>
	public void InitializeWithFields (SocialUser userToUse, UserDisplay display, UITextElement level, UITextElement friendActiveDate) {
		_user = userToUse;
		_displayPanel = display;
		_levelText = level;
		_friendActiveDateText = friendActiveDate;
		
		// Listens to the user so that later stat and picture loads refresh the panel; the first
		// text is drawn right away.
		_user.AddListener(this);
		
		UpdateText();
	}
	#endregion
	
	#region Private Functions
	/// <summary>
	/// Updates the text of this component.
	/// </summary>
	private void UpdateText () {
		_levelText.SetColor(Color.black);
		_levelText.SetText("Level: " + _user.GetStatData()._level);
		
		string activeText = string.Empty;
		Color activeTextColor = Color.black;
		
		if (_user.IsActive()) {
			// The order matters: active and usable shows Active or Slotted (green), active but on
			// cooldown shows a countdown (blue), and inactive shows red.
			if (_user.IsSlottable()) {
				if (PartyManager.GetInstance().IsFriendSlotted(_user)) {
					activeText = "Slotted";
					activeTextColor = Color.green;
				} else {
					activeText = "Active";
					activeTextColor = Color.green;
				}
			} else {
				// Counts from midnight today, so with a next use at 18:00 two days from now,
				// TotalDays is 2.75 and the text says 2 days.
				System.TimeSpan timeDiff = _user.GetNextUseTime() - System.DateTime.Today;
				
				activeText = "Active in " + (int)timeDiff.TotalDays + " days.";
				activeTextColor = Color.blue;
			}
		} else {
			int daysSincePlay = _user.GetDaysSincePlayed();
			
			// Days since play are shown only under 180; older or never-set play dates just say
			// "Inactive".
			if (daysSincePlay < 180) {
				activeText = "Inactive - Played " + daysSincePlay + " days ago.";
			} else {
				activeText = "Inactive";
			}
			
			activeTextColor = Color.red;
		}
		
		_friendActiveDateText.SetText(activeText);
		_friendActiveDateText.SetColor(activeTextColor);
	}
	
	/// <summary>
	/// Handles any UIEvents.
	/// </summary>
	/// <param name="e">The propagating event.</param>
	/// <returns>Whether or not this object handled the event.</returns>
	public bool HandleUIEvent (UIEvent e) {
		if (e.GetEventType() == UIEventType.ButtonClicked ){
			// Any click on the panel removes this updater together with its object.
			Destroy(gameObject);
		}
		
		// Return false so other components know whether or not to handle this event.
		return false;
	}
	
	/// <summary>
	/// Handles any SocialUserEvents.
	/// </summary>
	/// <param name="e">The propagating event.</param>
	/// <returns>Whether or not this object handled the event.</returns>
	public bool HandleUserEvent (SocialUserEvent e) {
		switch (e.GetEventType()) {
			case SocialUserEventType.ProfilePicLoaded :
				_displayPanel.UpdateUserInfo();
				return true;
			case SocialUserEventType.StatsLoaded :
				UpdateText();
				return true;
		}
		
		return false;
	}
	#endregion
}
