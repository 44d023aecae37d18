// Stand-in for the Unity engine (not the engine): colliders, physics queries, input and the web.
using System;

namespace UnityEngine
{
	public partial class Collider : Component { }
	public partial class BoxCollider : Collider { }
	public partial class SphereCollider : Collider { }
	public partial class CapsuleCollider : Collider { }
	public partial class CharacterController : Collider { }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public partial class Rigidbody : Component { }
	public partial class Collision { }
	public partial struct RaycastHit { }
	public static partial class Physics { }
	public static partial class Input { }
	public partial struct Touch { }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0 }
	public partial class TouchScreenKeyboard { }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public partial class WWW : IDisposable { public void Dispose() { } }
	public sealed partial class WWWForm { }
	public partial class AssetBundle : Object { }
	public static partial class Caching { }
}
