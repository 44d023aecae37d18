// Stand-in for the Unity engine (not the engine): object model, life cycle and application services.
using System;

namespace UnityEngine
{
	public partial class Object { }
	public sealed partial class GameObject : Object { }
	public partial class Component : Object { }
	public partial class Behaviour : Component { }
	public partial class MonoBehaviour : Behaviour { }
	public partial class Transform : Component { }
	public partial class ScriptableObject : Object { }
	public partial class TextAsset : Object { }
	public partial class YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
	public partial class AsyncOperation : YieldInstruction { }
	public partial class UnityException : Exception { }
	public static partial class Time { }
	public static partial class Application { }
	public static partial class Resources { }
	public static partial class PlayerPrefs { }
	public static partial class Debug { }
	public static partial class Screen { }
	public static partial class Gizmos { }
	public static partial class Profiler { }
	public static partial class QualitySettings { }
	public static partial class SleepTimeout { }
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed partial class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
}
