/*
 * Creates a single persistent InputManager that owns a pool of reusable GameInputEvent objects and
 * installs a touch or mouse input wrapper based on the platform. The wrappers draw every event
 * they raise through GetNextInputEvent. CreateInstance must run first, because GetInstance and
 * GetInput return null until then.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private InputWrapper _wrapper;
	
	ObjectPool _inputEventPool;
	static private InputManager _instance;

	public static void CreateInstance()
	{
		// Repeated calls do nothing once an instance exists.
		if (_instance == null)
		{
			GameObject p = new GameObject("InputManager");
			_instance = p.AddComponent <InputManager> ();
			_instance.Init ();
			DontDestroyOnLoad(_instance);
		}
	}

	public static InputManager GetInstance()
	{
		return _instance;
	}

	public static bool Exists()
	{
		return _instance != null;
	}

	private void Init()
	{
		_inputEventPool = ObjectPool.CreatePool((GameInputEvent)ScriptableObject.CreateInstance ("GameInputEvent"),true);
		// Parenting the pool under this object lets it survive scene loads along with the manager.
		_inputEventPool.transform.parent = transform;
		// Only Android and iPhone get multi-touch input, and every other platform falls back to
		// mouse input.
		if (Application.platform == RuntimePlatform.Android || 
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
			InstallMobileInput();
		}
		else
		{
			InstallWindowsInput ();
		}
	}

	private void InstallWindowsInput()
	{
		//InputWrapper -> ISubject
		//each object that is handling the clicks is an ObserverObject for the Subject
		_wrapper = gameObject.AddComponent<SingleInputWrapperScript>();
		_wrapper.InitializeSubject();

	}
	
	private void InstallMobileInput()
	{
        _wrapper = gameObject.AddComponent<MultiInputWrapperScript>();
		_wrapper.InitializeSubject();
	}

	public InputWrapper GetInput()
	{
		return _wrapper;
	}

	public GameInputEvent GetNextInputEvent()
	{
		return (GameInputEvent)_inputEventPool.GetNextFree ();
	}


}
