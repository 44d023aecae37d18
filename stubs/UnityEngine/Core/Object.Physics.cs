// Stand-in for the Unity engine (not the engine): the last instance id given out, so the physics stand-in can tell when objects were made.
namespace UnityEngine
{
	public partial class Object
	{
		/// <summary>Changes whenever an Object is made or cloned (ids count down from 0).</summary>
		internal static int LastInstanceId
		{
			get { return _nextInstanceId; }
		}
	}
}
