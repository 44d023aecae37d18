using UnityEngine;

/// <summary>
/// When the user is null the component removes itself; otherwise the timer re-arms every 60
/// seconds, and each cycle does nothing more.
/// </summary>
public class LoadCurrentUser : MonoBehaviour {
	#region Private Variables
	private SocialUser _user;
	private float _waitTime;
	#endregion
	
	#region Public Functions
	/// <summary>
	/// Loads the current user info into the current user object.
	/// </summary>
	public void LoadCurrentUserInto (SocialUser user) {
		_user = user;
		
		_waitTime = 0;
	}
	#endregion
	
	#region Unity Functions
	/// <summary>
	/// Runs this ever frame.
	/// </summary>
	public void Update () {
		if (_user == null) {
			Destroy(this);
			return;
		}
		
		_waitTime -= Time.deltaTime;
		
		// Starts at zero, so the first cycle runs on the first frame.
		if (_waitTime > 0) { return; }
		
		_waitTime = 60;
	}
	#endregion
}
