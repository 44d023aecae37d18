/*
 * Holds one leaderboard entry: the numeric score, the string blob posted with it and the posting
 * user, all set together by SetInfo and read back through getters.
 */
using UnityEngine;

public class LeaderboardScore : ScriptableObject {
	#region Private Variables
	private long _score;
	private string _blob;
	private SocialUser _poster;
	#endregion
	
	#region Public Functions
	public void SetInfo (long score, string blob, SocialUser poster) {
		_score = score;
		_blob = blob;
		_poster = poster;
	}
	
	public long GetScore () {
		return _score;
	}
	
	public string GetBlob () {
		return _blob;
	}
	
	public SocialUser GetPoster () {
		return _poster;
	}
	#endregion
}
