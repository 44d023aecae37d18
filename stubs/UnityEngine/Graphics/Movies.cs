// Stand-in for the Unity engine (not the engine): full-screen movies — a device feature, so playing one is logged and returns at once.
using System;

namespace UnityEngine
{
	public enum iPhoneMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static partial class iPhoneUtils
	{
		/// <summary>Logs the movie ("[movie] Play name (control mode)") and returns: the movie has played.</summary>
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode)
		{
			Debug.Log("[movie] Play " + path + " (" + controlMode + ")");
		}
	}
}
