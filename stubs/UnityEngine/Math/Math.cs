// Stand-in for the Unity engine (not the engine): small maths enums; the value types live in their own files here.
using System;

namespace UnityEngine
{
	/// <summary>Space for Transform.Translate/Rotate: world axes or the object's own axes.</summary>
	public enum Space { World, Self }
}
