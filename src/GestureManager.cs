using UnityEngine;
using System.Collections.Generic;

// Manages all of the gestures
public class GestureManager : MonoBehaviour
{
	//This needs to be create from the main manager library
	private Dictionary< string, Gesture > gestures;

	private static GestureManager _instance;

	private void Awake()
	{
		gestures = new Dictionary<string, Gesture>();
	} // end Awake()
	
	private void Update()
	{
		
	}

	public static void CreateInstance()
	{
		if (_instance == null)
		{
			// A manager already in the scene is reused before the prefab is loaded.
			_instance = (GestureManager)GameObject.FindObjectOfType(typeof(GestureManager));
			
			if (_instance == null)
			{
				GameObject manager = (GameObject)GameObject.Instantiate( AssetLoader.Load( "Managers/GestureManager", typeof( GameObject ) ) );
				_instance = manager.GetComponent< GestureManager >();
				
				// Only a prefab-created manager is marked here to survive scene loads.
				GameObject.DontDestroyOnLoad( _instance );
			}
		}
	} // end CreateInstance()
	
	public static GestureManager GetInstance()
	{
		return _instance;
	} // end GetInstance()
	
	public static bool Exists()
	{
		return _instance != null;
	} // end Exists()

	/// <summary>
	/// A gesture is disconnected from input when its last handler leaves and reconnected when a
	/// handler is added again.
	/// </summary>
	public Gesture AddGestureListener( string gestureName, IGestureHandler handler )
	{
		// Check if the gesture already exists
		if( gestures.ContainsKey( gestureName ) )
		{
			// Add this handler
			Gesture gesture = gestures[ gestureName ];
			if( !gesture.HasListeners() )
			{
				InputManager.GetInstance().GetInput().AddListener( gesture );
			}
			// A handler already registered is not added twice.
			gesture.AddListenerImmediate( handler );

			return gesture;
		} // end if( gestures.ContainsKey( name ) )

		//Gesture not known, lets create it
		Gesture newGesture = CreateGesture( gestureName );
		if( newGesture == null )
		{
			Debug.LogWarning( "GestureManager: No gesture by the name of: " + gestureName );
			return null;
		}

		// Gestures are never removed from the dictionary, so the same component is reused for
		// every later request.
		gestures.Add( gestureName, newGesture );

		// Connect the relevant input event handler.
		InputManager.GetInstance().GetInput().AddListener( newGesture );
		// Init and InitializeSubject must come before AddListener, since the listener lists do not
		// exist until InitializeSubject. InitializeSubject runs only once per gesture.
		newGesture.Init();
		newGesture.InitializeSubject();
		newGesture.AddListener( handler );
		return newGesture;
	} // end AddGestureListener()

	/// <summary>
	/// Unknown names are ignored; the gesture remains registered after its last handler leaves.
	/// </summary>
	public void RemoveGestureListener( string gestureName, IGestureHandler handler )
	{
		if( !gestures.ContainsKey( gestureName ) )
		{
			return;
		}

		Gesture gesture = gestures[ gestureName ];
		gesture.RemoveListenerImmediate( handler );

		if( !gesture.HasListeners() )
		{
			InputManager.GetInstance().GetInput().RemoveListener( gesture );
		}
	} // end RemoveGestureListener()

	/// <summary>
	/// Names are case sensitive; an unknown name returns null. Each gesture is added as a component
	/// on the manager's GameObject.
	/// </summary>
	private Gesture CreateGesture( string gestureName )
	{
		if( gestureName == "Swipe" )
		{
			return gameObject.AddComponent< SwipeGesture >();
		}

		if( gestureName == "Slide" )
		{
			return gameObject.AddComponent< SlideGesture >();
		}

		if( gestureName == "Pinch" )
		{
			return gameObject.AddComponent< PinchGesture >();
		}

		if( gestureName == "Flick" )
		{
			return gameObject.AddComponent< FlickGesture >();
		}

		return null;
	} // end CreateGesture()
} // end class GestureManager class
