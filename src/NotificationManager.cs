/*
 * Queues notifications and shows them one panel at a time. ShowNextNotification builds a panel for
 * the entry at the current index and listens to it, and when that panel reports it is closing,
 * HandleUIEvent shows the next one. The list is never trimmed; an index moves forward instead, and
 * RemoveAllNotifications resets both and closes any open panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Needed because ShowNextNotification plays its popup sound through the attached audio source.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class NotificationManager : MonoBehaviour , IUIHandler
{
	private static NotificationManager _instance;
	private List<Notification> _notifications;
	/// <summary>
	/// Index of the next notification to show, not of the one on screen.
	/// </summary>
	private int _currentNotification;
	private bool _notificationShowing;
	private NotificationPanel _currentPanel;
	
	public AudioClip _popupSound;
	
	public static void CreateInstance()
	{
		// Only create a single instance of this manager ever.
		if( _instance == null )
		{	
			GameObject manager = (GameObject)GameObject.Instantiate( AssetLoader.Load( "Managers/NotificationManager", typeof( GameObject ) ) );
			_instance = manager.GetComponent< NotificationManager >();
			_instance.Init();
		}
	} // CreateInstance()
	
	public static NotificationManager GetInstance()
	{
		return _instance;
	} // end GetInstance()	
	
	public void Awake()
	{
		_currentPanel = null;
		_notifications = new List<Notification>();
		_currentNotification = 0;
		_notificationShowing = false;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void RemoveAllNotifications()
	{
		if (_notificationShowing)
		{
			_currentPanel.DestroyElement();
			_currentPanel = null;
		}
		_notifications.Clear();
		_currentNotification = 0;
		_notificationShowing = false;
	}
	
	public void AddNotification(Notification notify)
	{
		_notifications.Add(notify);
	}
	
	/// <summary>
	/// True when nothing is on screen and every queued entry has been shown.
	/// </summary>
	public bool IsDone()
	{
		if (!_notificationShowing && _currentNotification >= _notifications.Count)
			return true;
		else
			return false;
	}
	
	public NotificationPanel ShowNextNotification()
	{
		// Returns null without showing anything when the queue is used up or a panel is already
		// up.
		if (IsDone()||_notificationShowing)
			return null;
		
		audio.PlayOneShot(_popupSound);
		NotificationPanel notifyPanel = NotificationPanel.CreateNotificationPanel();
		notifyPanel.InitializeWithData("-"+DateTime.Today.ToShortDateString()+"-",_notifications[_currentNotification]);
		notifyPanel.transform.parent = this.transform;
		notifyPanel.Show();
		notifyPanel.AddListener(this);
		_currentPanel = notifyPanel;
		_notificationShowing = true;
		
		_currentNotification++;
		return notifyPanel;
	}
	
	/// <summary>
	/// Setup is done in Awake, which Unity runs when the prefab is instantiated.
	/// </summary>
	public void Init()
	{
		
	}
	
	public bool HandleUIEvent( UIEvent e )
	{
		UIEventType type = e.GetEventType();
		
		switch( type )
		{
			case UIEventType.ElementClosing:
			{
				_notificationShowing = false;
				_currentPanel = null;
				ShowNextNotification();
				return true;
			}
		}
		
		return false;
	}
}
