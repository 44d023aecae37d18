// Stand-in for the Unity engine (not the engine): renderers — materials, world bounds and whether a camera sees them (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A renderer keeps its materials and its enabled flag. bounds: the object's local box (a TextMesh's text box,
	/// a MeshFilter mesh's vertex box, else a unit box centred on the object) carried through the transform.
	/// isVisible: enabled, on an active object, and inside the view of an enabled camera whose culling mask
	/// holds the object's layer.
	/// </summary>
	public partial class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		[SerializeField] private bool m_CastShadows = true;
		[SerializeField] private bool m_ReceiveShadows = true;
		// Materials this renderer made for its own use (Renderer.material). Kept with the instance id of the
		// renderer they belong to: a clone (Instantiate) shares the materials, not the ownership.
		private List<Material> _instances = new List<Material>();
		private int _instancesOwnerId;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool castShadows
		{
			get { return m_CastShadows; }
			set { m_CastShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_ReceiveShadows; }
			set { m_ReceiveShadows = value; }
		}

		private void OwnSlots()
		{
			if (_instancesOwnerId != GetInstanceID())
			{
				m_Materials = m_Materials != null ? (Material[])m_Materials.Clone() : new Material[0];
				_instances = new List<Material>();
				_instancesOwnerId = GetInstanceID();
			}
		}

		private void EnsureOneSlot()
		{
			OwnSlots();
			if (m_Materials.Length == 0)
			{
				m_Materials = new Material[1];
			}
		}

		public Material sharedMaterial
		{
			get { OwnSlots(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { EnsureOneSlot(); m_Materials[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { OwnSlots(); return (Material[])m_Materials.Clone(); }
			set { OwnSlots(); m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>
		/// This renderer's own copy of the first material: reading it copies the material in place (a blank one
		/// when none is set) unless it already is a copy this renderer made. Setting it puts that material in place.
		/// </summary>
		public Material material
		{
			get
			{
				EnsureOneSlot();
				MakeOwn(0);
				return m_Materials[0];
			}
			set { EnsureOneSlot(); m_Materials[0] = value; }
		}

		public Material[] materials
		{
			get
			{
				OwnSlots();
				for (int i = 0; i < m_Materials.Length; i++)
				{
					MakeOwn(i);
				}
				return (Material[])m_Materials.Clone();
			}
			set { OwnSlots(); m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		private void MakeOwn(int slot)
		{
			Material current = m_Materials[slot];
			if (current != null && _instances.Contains(current))
			{
				return;
			}
			Material copy = new Material(current);
			copy.name = (current != null ? current.name : "Default-Diffuse") + " (Instance)";
			m_Materials[slot] = copy;
			_instances.RemoveAll(m => m == null);
			_instances.Add(copy);
		}

		/// <summary>The box in the object's local space that this renderer covers.</summary>
		internal virtual void GetLocalBox(out Vector3 min, out Vector3 max)
		{
			TextMesh text = gameObject != null ? gameObject.GetComponent<TextMesh>() : null;
			if (text != null)
			{
				text.GetLocalBox(out min, out max);
				return;
			}
			MeshFilter filter = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
			if (filter != null && filter.sharedMesh != null && filter.sharedMesh.TryGetLocalBounds(out min, out max))
			{
				return;
			}
			min = new Vector3(-0.5f, -0.5f, -0.5f);
			max = new Vector3(0.5f, 0.5f, 0.5f);
		}

		/// <summary>World-space box around the local box's eight corners carried through the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 lo, hi;
				GetLocalBox(out lo, out hi);
				Transform t = transform;
				if (t == null)
				{
					Bounds b0 = new Bounds();
					b0.SetMinMax(lo, hi);
					return b0;
				}
				Vector3 first = t.TransformPoint(lo);
				Bounds b = new Bounds(first, Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 c = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
					b.Encapsulate(t.TransformPoint(c));
				}
				return b;
			}
		}

		private bool IsShown
		{
			get { return m_Enabled && !_destroyed && gameObject != null && gameObject.activeInHierarchy; }
		}

		private bool CameraSees(Camera cam, Bounds b)
		{
			if (cam == null || !cam.enabled)
			{
				return false;
			}
			if ((cam.cullingMask & (1 << gameObject.layer)) == 0)
			{
				return false;
			}
			return cam.CanSee(b);
		}

		public bool isVisible
		{
			get
			{
				if (!IsShown)
				{
					return false;
				}
				Bounds b = bounds;
				foreach (Camera cam in Camera.allCameras)
				{
					if (CameraSees(cam, b))
					{
						return true;
					}
				}
				return false;
			}
		}
	}

	public partial class MeshRenderer : Renderer { }

	/// <summary>Draws particles of the object's ParticleEmitter (kept as a plain renderer here).</summary>
	public partial class ParticleRenderer : Renderer { }

	/// <summary>A line through set points: keeps its points, widths and colours.</summary>
	public partial class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] m_Positions = new Vector3[0];
		[SerializeField] private bool m_UseWorldSpace = true;
		[SerializeField] private float m_StartWidth = 1f;
		[SerializeField] private float m_EndWidth = 1f;
		[SerializeField] private Color m_StartColor = Color.white;
		[SerializeField] private Color m_EndColor = Color.white;
		private int _positionsOwnerId;

		public bool useWorldSpace
		{
			get { return m_UseWorldSpace; }
			set { m_UseWorldSpace = value; }
		}

		private void OwnPositions()
		{
			if (_positionsOwnerId != GetInstanceID())
			{
				m_Positions = m_Positions != null ? (Vector3[])m_Positions.Clone() : new Vector3[0];
				_positionsOwnerId = GetInstanceID();
			}
		}

		/// <summary>Number of points; new points start at the origin.</summary>
		public void SetVertexCount(int count)
		{
			OwnPositions();
			Array.Resize(ref m_Positions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			OwnPositions();
			if (index < 0 || index >= m_Positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds: " + index + " (vertex count " + m_Positions.Length + ")");
				return;
			}
			m_Positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			m_StartWidth = start;
			m_EndWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			m_StartColor = start;
			m_EndColor = end;
		}

		internal int vertexCount { get { OwnPositions(); return m_Positions.Length; } }
		internal Vector3 GetPosition(int index) { OwnPositions(); return m_Positions[index]; }
		internal float startWidth { get { return m_StartWidth; } }
		internal float endWidth { get { return m_EndWidth; } }
		internal Color startColor { get { return m_StartColor; } }
		internal Color endColor { get { return m_EndColor; } }

		/// <summary>The box around the points (in local space, the world points are brought back through the transform).</summary>
		internal override void GetLocalBox(out Vector3 min, out Vector3 max)
		{
			OwnPositions();
			if (m_Positions.Length == 0)
			{
				base.GetLocalBox(out min, out max);
				return;
			}
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			foreach (Vector3 p in m_Positions)
			{
				Vector3 local = m_UseWorldSpace && transform != null ? transform.InverseTransformPoint(p) : p;
				min = Vector3.Min(min, local);
				max = Vector3.Max(max, local);
			}
			float half = Math.Max(m_StartWidth, m_EndWidth) * 0.5f;
			Vector3 pad = new Vector3(half, half, half);
			min -= pad;
			max += pad;
		}
	}

	/// <summary>A trail behind a moving object: keeps its time and widths.</summary>
	public partial class TrailRenderer : Renderer
	{
		[SerializeField] private float m_Time = 5f;
		[SerializeField] private float m_StartWidth = 1f;
		[SerializeField] private float m_EndWidth = 1f;

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float startWidth
		{
			get { return m_StartWidth; }
			set { m_StartWidth = value; }
		}

		public float endWidth
		{
			get { return m_EndWidth; }
			set { m_EndWidth = value; }
		}
	}

	/// <summary>A light: keeps its colour and intensity (nothing is lit).</summary>
	public partial class Light : Behaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private float m_Intensity = 1f;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public float intensity
		{
			get { return m_Intensity; }
			set { m_Intensity = value; }
		}
	}
}
