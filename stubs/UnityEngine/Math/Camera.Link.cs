// Stand-in for the Unity engine (not the engine): what a camera reads from the rest of the engine (transform, screen, scene).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Camera
	{
		// The view follows the transform's world position and rotation (scale does not affect a camera).
		Vector3 ViewPosition { get { Transform t = transform; return t != null ? t.position : Vector3.zero; } }
		Quaternion ViewRotation { get { Transform t = transform; return t != null ? t.rotation : Quaternion.identity; } }
		static float ScreenWidth { get { return Screen.width; } }
		static float ScreenHeight { get { return Screen.height; } }

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		/// <summary>Every enabled camera on an active object.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.isActiveAndEnabled) list.Add(c);
				}
				return list.ToArray();
			}
		}
	}
}
