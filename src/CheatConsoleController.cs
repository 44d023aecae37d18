/*
 * Unlocks a cheat after rapid left clicks, counted against a timer that starts with the first
 * click; success plays a sound and sends a ButtonClicked event to listeners.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CheatConsoleController : UIEventSubject
{
	private bool _checkForCheats;
	
	private int _currentClickCount;
	private float _currentTime;
	private bool _cheatActivated;

	public void Awake()
	{
		InitializeSubject();
		_currentClickCount = 0;
		_currentTime = 0;
		_cheatActivated = false;
	}

	/// <summary>
	/// Turning checking on clears the activated flag so the cheat can fire again; the click
	/// counters are left as they are.
	/// </summary>
	public void SetCheckForCheats(bool check)
	{
		_checkForCheats = check;
		if(check)
		{
			_cheatActivated = false;
		}
	}

	public void Update()
	{
		if(!_checkForCheats || _cheatActivated)
			return;

		if(_currentClickCount > 0)
			_currentTime += Time.deltaTime;

		if(Input.GetMouseButtonDown(0))
		{
			_currentClickCount++;
		}

		// After 2 seconds the count resets unless it reached 15; otherwise 10 clicks fire, e.g. a
		// 10th click at 1.8 s activates, while 9 clicks by 2.1 s reset.
		if(_currentTime > 2.0f && _currentClickCount < 15)
		{
			_currentTime = 0;
			_currentClickCount = 0;
		}
		else if(_currentClickCount >= 10)
		{
			_currentTime = 0;
			_currentClickCount = 0;
			_cheatActivated = true;

			audio.PlayOneShot((AudioClip)AssetLoader.Load("Sounds/Items/key", typeof(AudioClip)));
			
			//create an event and send it
			UIEvent uiEvent = UIManager.GetInstance().GetNextUIEvent();
			uiEvent.Init(UIEventType.ButtonClicked);
			uiEvent.SetSource(this);
			NotifyListeners(uiEvent, true);
		}
	}

	public bool IsCheatActivated()
	{
		return _cheatActivated;
	}
}
