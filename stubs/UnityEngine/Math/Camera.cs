// Stand-in for the Unity engine (not the engine): cameras and their projections (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// <summary>
	/// A camera looks down +Z of its transform; its view space looks down -Z (OpenGL style), and
	/// the projection maps the view to -1..1 on both screen axes. Screen points are pixels from the
	/// bottom-left of the screen (Screen.width x Screen.height), with z = distance in front of the
	/// camera along its forward axis. The viewport rect (0..1 of the screen) selects the camera's
	/// pixel rectangle; viewport points are 0..1 of that rectangle.
	/// Hooks for other parts: allCameras (enabled cameras on active objects), CanSee(Bounds)
	/// (frustum test, e.g. for Renderer.isVisible).
	/// </summary>
	public partial class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		float m_Aspect;
		bool m_AspectSet;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>Vertical field of view in degrees (perspective cameras).</summary>
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		/// <summary>Half the view height in world units (orthographic cameras).</summary>
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.474509805f, 0.0196078438f);

		/// <summary>Width / height; follows the pixel rectangle unless set.</summary>
		public float aspect
		{
			get
			{
				if (m_AspectSet) return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; m_AspectSet = true; }
		}

		public void ResetAspect() { m_AspectSet = false; }

		/// <summary>Viewport rectangle in 0..1 of the screen (bottom-left origin).</summary>
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		/// <summary>The viewport rectangle in pixels, clipped to the screen.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = ScreenWidth, h = ScreenHeight;
				float x0 = Mathf.Clamp01(m_Rect.xMin), x1 = Mathf.Clamp01(m_Rect.xMax);
				float y0 = Mathf.Clamp01(m_Rect.yMin), y1 = Mathf.Clamp01(m_Rect.yMax);
				return new Rect(x0 * w, y0 * h, Math.Max(0f, x1 - x0) * w, Math.Max(0f, y1 - y0) * h);
			}
			set
			{
				float w = ScreenWidth, h = ScreenHeight;
				m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		/// <summary>World to view space: the inverse of the camera's position and rotation, with z flipped so the view looks down -Z.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(ViewPosition, ViewRotation, Vector3.one).inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		/// <summary>View space to clip space (OpenGL style).</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				float a = aspect;
				if (m_Orthographic)
					return Matrix4x4.Ortho(-m_OrthographicSize * a, m_OrthographicSize * a, -m_OrthographicSize, m_OrthographicSize, m_NearClipPlane, m_FarClipPlane);
				return Matrix4x4.Perspective(m_FieldOfView, a, m_NearClipPlane, m_FarClipPlane);
			}
		}

		/// <summary>World point to screen pixels; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			Rect p = pixelRect;
			return new Vector3(p.x + (clip.x / w + 1f) * 0.5f * p.width, p.y + (clip.y / w + 1f) * 0.5f * p.height, -view.z);
		}

		/// <summary>Screen pixels (z = distance in front of the camera) to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
			float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
			Matrix4x4 inv = projectionMatrix.inverse;
			Vector3 a = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 b = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			float t = b.z != a.z ? (-position.z - a.z) / (b.z - a.z) : 0f;
			Vector3 view = a + (b - a) * t;
			return cameraToWorldMatrix.MultiplyPoint3x4(view);
		}

		/// <summary>Ray from the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 b = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
			return new Ray(a, b - a);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
		public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

		/// <summary>True when any part of the box lies inside the view volume (no box is wholly outside one clip plane).</summary>
		internal bool CanSee(Bounds bounds)
		{
			Matrix4x4 vp = projectionMatrix * worldToCameraMatrix;
			Vector3 lo = bounds.min, hi = bounds.max;
			int[] outside = new int[6];
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
				Vector4 h = vp * new Vector4(c.x, c.y, c.z, 1f);
				if (h.x < -h.w) outside[0]++;
				if (h.x > h.w) outside[1]++;
				if (h.y < -h.w) outside[2]++;
				if (h.y > h.w) outside[3]++;
				if (h.z < -h.w) outside[4]++;
				if (h.z > h.w) outside[5]++;
			}
			for (int k = 0; k < 6; k++) if (outside[k] == 8) return false;
			return true;
		}
	}
}
