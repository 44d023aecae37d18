using UnityEngine;

/***
 * Tutorial event container for storing events.
 */ 
[System.Serializable]
 public class TutorialEvent  {
	/// <summary>
	/// Compared with the combat event type name as text, so it must match that name exactly.
	/// </summary>
	public string _eventName;
	public int _goToPage;
}
