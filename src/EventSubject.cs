using UnityEngine;
using System.Collections.Generic;

// A event subject takes in listeners and passes on system events from the system down to those listeners
// Don't forget to initialize the subject in the class that uses it.
// FOR UNITY: Don't specialize your subject with a class that derives directly from MonoBehavior. Unity can't handle it.

public class EventSubject< T > : MonoBehaviour
{
	/// <summary>
	/// Recreated empty on every InitializeSubject call, so ordinary listeners added before that
	/// call are dropped.
	/// </summary>
	protected List< T > _observers;
	/// <summary>
	/// Created only once, so persistent listeners survive a later InitializeSubject call.
	/// </summary>
	protected List< T > _persistentObservers;

	public void InitializeSubject()
	{
		if( _persistentObservers == null )
		{
			_persistentObservers = new List< T >();
		}
		_observers = new List< T > ();
	} // end InitializeSubject()

	public bool HasListeners()
	{
		return _observers.Count > 0;
	}

	/// <summary>
	/// Behaves the same as AddListener; a listener already present is never added twice.
	/// </summary>
	public void AddListenerImmediate( T newObserver )
	{
		if( !_observers.Contains( newObserver ) )
		{
			_observers.Add( newObserver );
		}
	} // end AddListenerImmediate()

	public void RemoveListenerImmediate( T newObserver )
	{
		if( _observers.Contains( newObserver ) )
		{
			_observers.Remove( newObserver );
		}
	} // end RemoveListenerImmediate()

	public void AddListener( T newObserver )
	{
		if( _observers.Contains( newObserver ) )
		{
			return;
		}

		_observers.Add( newObserver );
	} // end AddListener()

	/// <summary>
	/// Removing a listener that is not present does nothing.
	/// </summary>
	public void RemoveListener( T oldObserver )
	{
		_observers.Remove( oldObserver );
	} // end RemoveListener()

	// Persistent listeners are notified before the other listeners
	public void AddListenerPersistent( T newObserver )
	{
		// InitializeSubject must run first; until then the persistent list is null.
		if( !_persistentObservers.Contains(newObserver) )
		{
			_persistentObservers.Add( newObserver );
		}
	} // end AddListenerPersistent()
	
	public void RemoveListenerPersistent( T oldObserver )
	{
		_persistentObservers.Remove( oldObserver );
	} // end RemoveListenerPersistent()

	public void NotifyListeners( GameEvent e, bool doDestroyEventWhenFinished = true )
	{
		if( _persistentObservers != null )
		{
			foreach (T observer in _persistentObservers )
			{
				DoNotify( observer, e );
			}
		}

		if( _observers != null )
		{
			// Iterates a copy so a handler can add or remove ordinary listeners while being
			// notified.
			foreach (T observer in new List< T >( _observers ) )
			{
				DoNotify( observer, e );
			}
		}

		// Pass false if the event is used after this call; otherwise it is freed, and listeners
		// must not keep it.
		if( doDestroyEventWhenFinished )
		{
			e.Free();  // This event is finished its journey, so DESTROY IT!!!! (for speed, it goes back into the stack)
		}
	}

	/// <summary>
	/// Does nothing by default; subclasses cast the event and call the observer's handler.
	/// </summary>
	protected virtual void DoNotify( T observer, GameEvent e ){}
}
