// Stand-in for the Unity engine (not the engine): cameras and their projections.
using System;

namespace UnityEngine
{
	public partial class Camera : Behaviour { }
}
