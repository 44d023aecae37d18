// Stand-in for the Unity engine (not the engine): cameras, renderers, art assets, animation, audio and GUI.
using System;

namespace UnityEngine
{
	public partial class Renderer : Component { }
	public partial class MeshRenderer : Renderer { }
	public partial class LineRenderer : Renderer { }
	public partial class TrailRenderer : Renderer { }
	public partial class ParticleRenderer : Renderer { }
	public partial class Material : Object { }
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }
	public partial class Shader : Object { }
	public partial class Mesh : Object { }
	public partial class MeshFilter : Component { }
	public partial class TextMesh : Component { }
	public partial class GUIText : Behaviour { }
	public partial class Font : Object { }
	public partial class Light : Behaviour { }
	public partial class ParticleEmitter : Component { }
	public partial class ParticleAnimator : Component { }
	public partial class Animation : Behaviour, System.Collections.IEnumerable { public System.Collections.IEnumerator GetEnumerator() { yield break; } }
	public partial class AnimationState { }
	public partial class AnimationClip : Object { }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public partial class AudioSource : Behaviour { }
	public partial class AudioListener : Behaviour { }
	public partial class AudioClip : Object { }
	public partial class GUI { }
	public partial class GUILayout { }
	public partial class GUIStyle { }
	public partial class GUISkin : ScriptableObject { }
	public partial class GUIContent { }
	public partial class Event { }
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public static partial class iPhoneUtils { }
	public enum iPhoneMovieControlMode { Full, Minimal, CancelOnTouch, Hidden }
}
