// Stand-in for the Unity engine (not the engine): colliders with world shapes, the character controller and rigidbodies.
using System;
using System.Collections.Generic;
using NV = System.Numerics.Vector3;
using NQ = System.Numerics.Quaternion;

namespace UnityEngine
{
	/// <summary>Base of the colliders: enabled, isTrigger, world bounds, and ray tests against its own shape.</summary>
	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				Transform t = transform;
				while (t != null)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) { return rb; }
					t = t.parent;
				}
				return null;
			}
		}

		/// <summary>World axis-aligned box round the shape.</summary>
		public Bounds bounds
		{
			get
			{
				NV min, max;
				GetShape().GetAabb(out min, out max);
				return new Bounds(PhysGeo.U((min + max) * 0.5f), PhysGeo.U(max - min));
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			NV min, max;
			GetShape().GetAabb(out min, out max);
			return PhysGeo.U(NV.Clamp(PhysGeo.N(position), min, max));
		}

		/// <summary>Casts the ray against this collider only (any layer, trigger or not).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			NV dir = PhysGeo.N(ray.direction);
			if (dir.LengthSquared() < 1e-12f) { return false; }
			dir = NV.Normalize(dir);
			float d; NV n;
			if (!PhysGeo.Ray(GetShape(), PhysGeo.N(ray.origin), dir, distance, out d, out n)) { return false; }
			hitInfo = new RaycastHit(this, PhysGeo.N(ray.origin) + dir * d, n, d);
			return true;
		}

		/// <summary>The collider's shape in world space, from the transform's position, rotation and lossy scale.</summary>
		internal virtual PhysShape GetShape()
		{
			return PhysShape.Segment(PhysGeo.N(transform.position), PhysGeo.N(transform.position), 0f);
		}

		/// <summary>Enabled, on a live object that is active with all its parents.</summary>
		internal bool IsLive
		{
			get
			{
				if (this == null || !enabled) { return false; }
				GameObject go = gameObject;
				return go != null && go.activeInHierarchy;
			}
		}

		internal static NV LossyScale(Transform t)
		{
			NV s = NV.One;
			while (t != null)
			{
				s *= PhysGeo.N(t.localScale);
				t = t.parent;
			}
			return s;
		}

		internal void WorldFrame(out NV position, out NQ rotation, out NV scale)
		{
			Transform t = transform;
			position = PhysGeo.N(t.position);
			rotation = PhysGeo.Q(t.rotation);
			scale = LossyScale(t);
		}

		internal NV WorldPoint(Vector3 local)
		{
			NV p, s; NQ q;
			WorldFrame(out p, out q, out s);
			return p + NV.Transform(PhysGeo.N(local) * s, q);
		}

		internal static PhysShape Capsule(NV centre, NV axis, float radius, float height)
		{
			float half = Math.Max(0f, height * 0.5f - radius);
			return PhysShape.Segment(centre - axis * half, centre + axis * half, radius);
		}
	}

	/// <summary>Box collider: center and size in the object's local space.</summary>
	public partial class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override PhysShape GetShape()
		{
			NV p, s; NQ q;
			WorldFrame(out p, out q, out s);
			NV c = p + NV.Transform(PhysGeo.N(center) * s, q);
			return PhysShape.Box(c, q, PhysGeo.N(size) * s * 0.5f);
		}
	}

	/// <summary>Sphere collider: center and radius, the radius scaled by the largest scale axis.</summary>
	public partial class SphereCollider : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public float radius = 0.5f;

		internal override PhysShape GetShape()
		{
			NV p, s; NQ q;
			WorldFrame(out p, out q, out s);
			NV c = p + NV.Transform(PhysGeo.N(center) * s, q);
			NV a = NV.Abs(s);
			return PhysShape.Segment(c, c, radius * Math.Max(a.X, Math.Max(a.Y, a.Z)));
		}
	}

	/// <summary>Capsule collider: center, radius, height and direction (0 = X, 1 = Y, 2 = Z).</summary>
	public partial class CapsuleCollider : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override PhysShape GetShape()
		{
			NV p, s; NQ q;
			WorldFrame(out p, out q, out s);
			NV c = p + NV.Transform(PhysGeo.N(center) * s, q);
			NV a = NV.Abs(s);
			int d = Math.Clamp(direction, 0, 2);
			NV localAxis = d == 0 ? NV.UnitX : (d == 1 ? NV.UnitY : NV.UnitZ);
			float along = PhysGeo.Comp(a, d);
			float across = d == 0 ? Math.Max(a.Y, a.Z) : (d == 1 ? Math.Max(a.X, a.Z) : Math.Max(a.X, a.Y));
			return Capsule(c, NV.Transform(localAxis, q), radius * across, height * along);
		}
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	/// <summary>
	/// Character controller: an upright capsule (center, radius, height) moved by Move, which stops at
	/// solid (non-trigger) colliders and slides along them; isGrounded and velocity come from the last move.
	/// </summary>
	public partial class CharacterController : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public float radius = 0.5f;
		public float height = 2f;

		float _stepOffset = 0.3f;   // climbs what is at most this high, as Unity's default stepOffset
		bool _grounded;
		Vector3 _velocity;
		float _fallSpeed;

		public bool isGrounded { get { return _grounded; } }
		public Vector3 velocity { get { return _velocity; } }

		internal override PhysShape GetShape()
		{
			NV p, s; NQ q;
			WorldFrame(out p, out q, out s);
			NV c = p + NV.Transform(PhysGeo.N(center) * s, q);
			NV a = NV.Abs(s);
			return Capsule(c, NV.UnitY, radius * Math.Max(a.X, a.Z), height * a.Y);
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsLive)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			NV start = PhysGeo.N(transform.position);
			int blocked;
			CollisionFlags flags;
			NV moved = Physics.SweepMove(transform, new List<Collider> { this }, PhysGeo.N(motion), _stepOffset, out flags, out blocked);
			transform.position = PhysGeo.U(start + moved);
			float dt = Time.deltaTime;
			_velocity = dt > 0f ? PhysGeo.U(moved / dt) : new Vector3(0f, 0f, 0f);
			_grounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}

		/// <summary>Moves at speed (units per second) on the ground plane, with gravity; true when grounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			if (_grounded) { _fallSpeed = 0f; }
			_fallSpeed += Physics.gravityY * dt;
			Move(new Vector3(speed.x * dt, _fallSpeed * dt, speed.z * dt));
			return _grounded;
		}
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	/// <summary>Rigid body: velocity and spin integrated by Physics.Step, gravity, forces; stops at solid colliders.</summary>
	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;

		NV _force, _torque, _impulse, _angularImpulse;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			NV f = PhysGeo.N(force);
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: _force += f / m; break;
				case ForceMode.Acceleration: _force += f; break;
				case ForceMode.Impulse: _impulse += f / m; break;
				default: _impulse += f; break;
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			NV f = PhysGeo.N(torque);
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: _torque += f / m; break;
				case ForceMode.Acceleration: _torque += f; break;
				case ForceMode.Impulse: _angularImpulse += f / m; break;
				default: _angularImpulse += f; break;
			}
		}

		/// <summary>One step of dt: forces, gravity, drag, then the move (stopping at solid colliders) and the spin.</summary>
		internal void Integrate(float dt, List<Collider> live)
		{
			if (isKinematic || dt <= 0f) { _force = _torque = _impulse = _angularImpulse = NV.Zero; return; }
			NV v = PhysGeo.N(velocity) + _force * dt + _impulse;
			NV w = PhysGeo.N(angularVelocity) + _torque * dt + _angularImpulse;
			_force = _torque = _impulse = _angularImpulse = NV.Zero;
			if (useGravity) { v.Y += Physics.gravityY * dt; }
			v *= 1f / (1f + drag * dt);
			w *= 1f / (1f + angularDrag * dt);
			if (w.Length() > Physics.MaxAngularVelocity) { w = NV.Normalize(w) * Physics.MaxAngularVelocity; }

			Transform t = transform;
			List<Collider> own = new List<Collider>();
			foreach (Collider c in live)
			{
				if (!c.isTrigger && c.attachedRigidbody == this) { own.Add(c); }
			}
			NV start = PhysGeo.N(t.position);
			NV motion = v * dt;
			if (own.Count > 0)
			{
				CollisionFlags flags; int blocked;
				NV moved = Physics.SweepMove(t, own, motion, 0f, out flags, out blocked);
				if ((blocked & 1) != 0) { v.X = 0f; }
				if ((blocked & 2) != 0) { v.Y = 0f; }
				if ((blocked & 4) != 0) { v.Z = 0f; }
				motion = moved;
			}
			if (motion != NV.Zero) { t.position = PhysGeo.U(start + motion); }
			float angle = w.Length() * dt;
			if (angle > 1e-7f)
			{
				NQ dq = NQ.CreateFromAxisAngle(NV.Normalize(w), angle);
				t.rotation = PhysGeo.UQ(NQ.Normalize(dq * PhysGeo.Q(t.rotation)));
			}
			velocity = PhysGeo.U(v);
			angularVelocity = PhysGeo.U(w);
		}
	}

	public partial class Collision { }

	/// <summary>What a ray or sphere cast hit.</summary>
	public partial struct RaycastHit
	{
		Collider _collider;
		Vector3 _point, _normal;
		float _distance;

		internal RaycastHit(Collider collider, NV point, NV normal, float distance)
		{
			_collider = collider;
			_point = PhysGeo.U(point);
			_normal = PhysGeo.U(normal);
			_distance = distance;
		}

		public Vector3 point { get { return _point; } set { _point = value; } }
		public Vector3 normal { get { return _normal; } set { _normal = value; } }
		public float distance { get { return _distance; } set { _distance = value; } }
		public Collider collider { get { return _collider; } }
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
		public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }
	}
}
