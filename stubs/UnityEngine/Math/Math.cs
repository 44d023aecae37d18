// Stand-in for the Unity engine (not the engine): maths value types, written from what the game calls.
using System;

namespace UnityEngine
{
	public partial struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }
	public partial struct Vector3 { public float x, y, z; public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; } }
	public partial struct Vector4 { public float x, y, z, w; }
	public partial struct Quaternion { public float x, y, z, w; }
	public partial struct Matrix4x4 { }
	public partial struct Color { public float r, g, b, a; }
	public partial struct Color32 { public byte r, g, b, a; }
	public partial struct Rect { }
	public partial struct Bounds { }
	public partial struct Ray { }
	public partial struct LayerMask { public int value; }
	public static partial class Mathf { }
	public static partial class Random { }
	public enum Space { World, Self }
}
