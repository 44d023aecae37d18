// Stand-in for the Unity engine (not the engine): Transform, the scene hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		/// <summary>a / b per axis, 0 where b is 0 (a scale divided by a parent's).</summary>
		private static Vector3 DivScale(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition = new Vector3(0, 0, 0);
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = new Vector3(1, 1, 1);

		// ---- hierarchy ----

		public Transform parent
		{
			get { return _parent; }
			set { SetParentKeepWorld(value); }
		}

		internal void SetParentKeepWorld(Transform value)
		{
			if (value == _parent)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			SetParentRaw(value);
			position = pos;
			rotation = rot;
			localScale = _parent == null ? scale : DivScale(scale, _parent.lossyScale);
			Scene.RefreshActive(gameObject);
		}

		/// <summary>Re-links without keeping world values and without life cycle.</summary>
		internal void SetParentRaw(Transform value)
		{
			if (!Object.IsAlive(value))
			{
				value = null;
			}
			for (Transform p = value; p != null; p = p._parent)
			{
				if (p == this)
				{
					Debug.LogError("Cannot make a Transform a child of itself.");
					return;
				}
			}
			if (_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = value;
			if (value != null)
			{
				value._children.Add(this);
			}
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
				{
					t = t._parent;
				}
				return t;
			}
		}

		internal int childCount
		{
			get { return _children.Count; }
		}

		public int GetChildCount()
		{
			return _children.Count;
		}

		internal Transform GetChild(int index)
		{
			return _children[index];
		}

		internal bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t._parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in _children.ToArray())
			{
				child.parent = null;
			}
		}

		/// <summary>
		/// Unity's enumerator reads the live child list by index, so there a loop that re-parents
		/// or destroys children can skip some; this stub's copy visits every child present at the
		/// start.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// a copy, so the loop body may re-parent or destroy children
			return new List<Transform>(_children).GetEnumerator();
		}

		/// <summary>Finds a child by name; "a/b" walks down the path (direct children at each step).</summary>
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current._children)
				{
					if (child.name == part && !child._destroyed)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = Quaternion.Normalized(value); }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : Quaternion.Normalized(_parent.rotation * _localRotation); }
			set
			{
				Quaternion v = Quaternion.Normalized(value);
				_localRotation = _parent == null ? v : Quaternion.Normalized(Quaternion.Inverse(_parent.rotation) * v);
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			// Multiplies the scales per axis and ignores every parent's rotation in this stub,
			// unlike Unity, which derives lossyScale from the full world matrix. A child of a
			// parent rotated 90° about z with scale (2, 1, 1) gets x scaled by 2 here, not y.
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = _localRotation * Vector3.Scale(_localScale, position) + _localPosition;
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		internal Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return DivScale(p, _localScale);
		}

		internal Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		internal Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		// ---- movement ----

		internal void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		internal void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
			{
				position = position + translation;
			}
			else
			{
				position = position + TransformDirection(translation);
			}
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		internal void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			if (relativeTo != null)
			{
				position = position + relativeTo.TransformDirection(translation);
			}
			else
			{
				position = position + translation;
			}
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion e = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				localRotation = _localRotation * e;
			}
			else
			{
				rotation = e * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		internal void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		internal void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				localRotation = _localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			Vector3 offset = position - point;
			position = point + q * offset;
			rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			if (target != null)
			{
				LookAt(target.position, Vector3.up);
			}
		}

		internal void LookAt(Transform target, Vector3 worldUp)
		{
			if (target != null)
			{
				LookAt(target.position, worldUp);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		internal void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.magnitude < 1e-6f)
			{
				return;
			}
			rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
