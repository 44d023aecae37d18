// Stand-in for the Unity engine (not the engine): physics queries (rays, sphere casts, overlaps), moves that stop at colliders, and trigger messages.
using System;
using System.Collections.Generic;
using NV = System.Numerics.Vector3;

namespace UnityEngine
{
	/// <summary>
	/// Queries run against every enabled collider on an active object, found through the object list.
	/// A collider takes part when its object's layer bit is in the mask. Rays hit triggers too (as in
	/// Unity 3/4), and rays or sphere casts that start inside a collider do not hit it.
	/// Step() (called once a frame by the PlayerLoop) integrates rigidbodies and sends
	/// OnTriggerEnter/OnTriggerStay/OnTriggerExit(Collider other) to both objects of every pair in which one
	/// collider is a trigger and one belongs to an object with a CharacterController or a Rigidbody.
	/// </summary>
	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		internal const float gravityY = -9.81f;
		internal const float MaxAngularVelocity = 7f;
		const float Skin = 0.001f;

		// ---- the colliders taking part ----

		// Every collider on a scene object (active or not), in scene order; made again only when an Object
		// was made or cloned or the scene list changed since (a grid of thousands of queries reuses it).
		static List<Collider> s_sceneColliders;
		static int s_sceneCollidersId;
		static int s_sceneCollidersCount = -1;

		internal static List<Collider> LiveColliders()
		{
			if (s_sceneColliders == null || s_sceneCollidersId != Object.LastInstanceId || s_sceneCollidersCount != Scene.Count)
			{
				s_sceneColliders = new List<Collider>();
				foreach (GameObject go in Scene.Objects())
				{
					foreach (Component comp in go._components)
					{
						Collider c = comp as Collider;
						if (c != null) { s_sceneColliders.Add(c); }
					}
				}
				s_sceneCollidersId = Object.LastInstanceId;
				s_sceneCollidersCount = Scene.Count;
			}
			List<Collider> list = new List<Collider>();
			foreach (Collider c in s_sceneColliders)
			{
				if (c != null && c.IsLive) { list.Add(c); }
			}
			return list;
		}

		static bool InMask(Collider c, int layerMask)
		{
			int layer = c.gameObject.layer;
			return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
		}

		static bool ValidDir(Vector3 direction, out NV dir)
		{
			dir = PhysGeo.N(direction);
			if (dir.LengthSquared() < 1e-12f || float.IsNaN(dir.X)) { return false; }
			dir = NV.Normalize(dir);
			return true;
		}

		static List<RaycastHit> CastAll(NV origin, NV dir, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (float.IsNaN(maxDistance) || maxDistance < 0f) { return hits; }
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) { continue; }
				PhysShape s = c.GetShape();
				NV min, max;
				s.GetAabb(out min, out max);
				if (!PhysGeo.RayAabb(origin, dir, maxDistance, radius, min, max)) { continue; }
				float d; NV n;
				bool hit = radius > 0f ? PhysGeo.Cast(s, origin, dir, radius, maxDistance, out d, out n) : PhysGeo.Ray(s, origin, dir, maxDistance, out d, out n);
				if (!hit) { continue; }
				NV point = radius > 0f ? origin + dir * d - n * radius : origin + dir * d;
				hits.Add(new RaycastHit(c, point, n, d));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool CastFirst(NV origin, NV dir, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			List<RaycastHit> hits = CastAll(origin, dir, radius, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		// ---- rays ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			NV dir;
			hitInfo = new RaycastHit();
			if (!ValidDir(direction, out dir)) { return false; }
			return CastFirst(PhysGeo.N(origin), dir, 0f, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			NV dir;
			if (!ValidDir(direction, out dir)) { return new RaycastHit[0]; }
			return CastAll(PhysGeo.N(origin), dir, 0f, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			NV s = PhysGeo.N(start), d = PhysGeo.N(end) - s;
			hitInfo = new RaycastHit();
			float len = d.Length();
			if (len < 1e-6f) { return false; }
			return CastFirst(s, d / len, 0f, len, layerMask, out hitInfo);
		}

		// ---- spheres ----

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			NV dir;
			hitInfo = new RaycastHit();
			if (!ValidDir(direction, out dir)) { return false; }
			return CastFirst(PhysGeo.N(origin), dir, Math.Max(radius, 0f), distance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask);
		}

		/// <summary>Every collider (triggers included) touching the sphere, in no particular order.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			PhysShape sphere = PhysShape.Segment(PhysGeo.N(position), PhysGeo.N(position), Math.Max(radius, 0f));
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) { continue; }
				PhysShape s = c.GetShape();
				NV min, max;
				s.GetAabb(out min, out max);
				if (PhysGeo.SphereAabb(sphere.a, sphere.r, min, max) && PhysGeo.Overlap(sphere, s, 0f)) { found.Add(c); }
			}
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}

		// ---- moves ----

		static bool Within(Transform t, Transform root)
		{
			while (t != null)
			{
				if (t == root) { return true; }
				t = t.parent;
			}
			return false;
		}

		/// <summary>
		/// Moves the shapes of own (colliders on root) by motion in small steps. A step is refused when it
		/// makes an own shape overlap a solid collider it did not overlap before; then the axes are tried
		/// one by one (Y, X, Z), each as far as it goes, so the body slides along what it meets.
		/// With stepOffset > 0 (character controllers) a sideways move that is stopped climbs onto what stops
		/// it when that is at most stepOffset high, and comes down onto it.
		/// Returns the motion done; flags say where it was stopped, blockedAxes has bit 0/1/2 for X/Y/Z.
		/// </summary>
		internal static NV SweepMove(Transform root, List<Collider> own, NV motion, float stepOffset, out CollisionFlags flags, out int blockedAxes)
		{
			flags = CollisionFlags.None;
			blockedAxes = 0;
			float length = motion.Length();
			if (length < 1e-7f || float.IsNaN(length)) { return NV.Zero; }

			List<PhysShape> mine = new List<PhysShape>();
			NV min = new NV(float.MaxValue), max = new NV(float.MinValue);
			float smallest = float.MaxValue;
			foreach (Collider c in own)
			{
				if (c == null || !c.IsLive || c.isTrigger) { continue; }
				PhysShape s = c.GetShape();
				mine.Add(s);
				NV a, b;
				s.GetAabb(out a, out b);
				min = NV.Min(min, a); max = NV.Max(max, b);
				NV size = b - a;
				smallest = Math.Min(smallest, Math.Min(size.X, Math.Min(size.Y, size.Z)));
			}
			if (mine.Count == 0) { return motion; }
			NV sweptMin = NV.Min(min, min + motion) - new NV(0.01f), sweptMax = NV.Max(max, max + motion) + new NV(0.01f, 0.01f + Math.Max(0f, stepOffset), 0.01f);

			List<PhysShape> solids = new List<PhysShape>();
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || own.Contains(c) || Within(c.transform, root)) { continue; }
				PhysShape s = c.GetShape();
				NV a, b;
				s.GetAabb(out a, out b);
				if (a.X > sweptMax.X || a.Y > sweptMax.Y || a.Z > sweptMax.Z || b.X < sweptMin.X || b.Y < sweptMin.Y || b.Z < sweptMin.Z) { continue; }
				solids.Add(s);
			}
			if (solids.Count == 0) { return motion; }

			float stepLength = Math.Max(0.01f, smallest * 0.25f);
			int steps = Math.Min(200, Math.Max(1, (int)Math.Ceiling(length / stepLength)));
			NV d = motion / steps;
			NV off = NV.Zero;
			for (int i = 0; i < steps; i++)
			{
				if (Free(mine, solids, off, off + d)) { off += d; continue; }
				int[] order = { 1, 0, 2 };
				foreach (int axis in order)
				{
					float comp = PhysGeo.Comp(d, axis);
					if (comp == 0f) { continue; }
					NV part = axis == 0 ? new NV(comp, 0f, 0f) : (axis == 1 ? new NV(0f, comp, 0f) : new NV(0f, 0f, comp));
					if (Free(mine, solids, off, off + part)) { off += part; continue; }
					NV stepped;
					if (axis != 1 && stepOffset > 0f && TryStep(mine, solids, off, part, stepOffset, out stepped)) { off = stepped; continue; }
					float lo = 0f, hi = 1f;
					for (int k = 0; k < 8; k++)
					{
						float mid = (lo + hi) * 0.5f;
						if (Free(mine, solids, off, off + part * mid)) { lo = mid; } else { hi = mid; }
					}
					off += part * lo;
					blockedAxes |= 1 << axis;
					if (axis == 1) { flags |= comp < 0f ? CollisionFlags.Below : CollisionFlags.Above; }
					else { flags |= CollisionFlags.Sides; }
				}
			}
			return off;
		}

		/// <summary>Up by stepOffset, across by part, then down as far as it goes (at most stepOffset).</summary>
		static bool TryStep(List<PhysShape> mine, List<PhysShape> solids, NV off, NV part, float stepOffset, out NV result)
		{
			result = off;
			NV up = new NV(0f, stepOffset, 0f);
			if (!Free(mine, solids, off, off + up) || !Free(mine, solids, off + up, off + up + part)) { return false; }
			NV top = off + up + part;
			if (Free(mine, solids, top, top - up)) { result = top - up; return true; }
			float lo = 0f, hi = 1f;
			for (int k = 0; k < 10; k++)
			{
				float mid = (lo + hi) * 0.5f;
				if (Free(mine, solids, top, top - up * mid)) { lo = mid; } else { hi = mid; }
			}
			result = top - up * lo;
			return true;
		}

		/// <summary>
		/// A move from one offset to another is free when no own shape comes to overlap a solid it did not
		/// overlap before, and no overlap already there gets deeper (so bodies can leave what they are stuck in).
		/// </summary>
		static bool Free(List<PhysShape> mine, List<PhysShape> solids, NV from, NV to)
		{
			foreach (PhysShape s in mine)
			{
				PhysShape moved = s.Moved(to);
				foreach (PhysShape w in solids)
				{
					float gapTo = PhysGeo.Gap(moved, w);
					if (gapTo >= -Skin) { continue; }
					float gapFrom = PhysGeo.Gap(s.Moved(from), w);
					if (gapFrom >= -Skin || gapTo < gapFrom - 1e-4f) { return false; }
				}
			}
			return true;
		}

		// ---- the frame step: rigidbodies and triggers ----

		struct Pair { public Collider a, b; }
		static Dictionary<long, Pair> s_pairs = new Dictionary<long, Pair>();

		/// <summary>Forgets the trigger pairs (for PlayerLoop.Reset and tests).</summary>
		internal static void Reset()
		{
			s_pairs.Clear();
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			List<Collider> live = LiveColliders();
			Object[] bodies = Object.FindObjectsOfType(typeof(Rigidbody));
			if (bodies != null)
			{
				foreach (Object o in bodies)
				{
					Rigidbody rb = o as Rigidbody;
					if (rb != null && rb.gameObject.activeInHierarchy) { rb.Integrate(dt, live); }
				}
			}

			List<bool> moving = new List<bool>();
			List<PhysShape> shapes = new List<PhysShape>();
			List<NV> mins = new List<NV>(), maxs = new List<NV>();
			foreach (Collider c in live)
			{
				moving.Add(c is CharacterController || c.gameObject.GetComponent<CharacterController>() != null || c.attachedRigidbody != null);
				PhysShape s = c.GetShape();
				shapes.Add(s);
				NV a, b;
				s.GetAabb(out a, out b);
				mins.Add(a); maxs.Add(b);
			}

			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!(a.isTrigger || b.isTrigger) || !(moving[i] || moving[j])) { continue; }
					// Colliders of one object, or of an object and its own children, do not trigger each other.
					if (Within(a.transform, b.transform) || Within(b.transform, a.transform)) { continue; }
					Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
					if (ra != null && ra == rbb) { continue; }
					NV amin = mins[i], amax = maxs[i], bmin = mins[j], bmax = maxs[j];
					if (amin.X > bmax.X || amin.Y > bmax.Y || amin.Z > bmax.Z || bmin.X > amax.X || bmin.Y > amax.Y || bmin.Z > amax.Z) { continue; }
					if (!PhysGeo.Overlap(shapes[i], shapes[j], 0f)) { continue; }
					Collider first = a.GetInstanceID() < b.GetInstanceID() ? a : b, second = first == a ? b : a;
					now[Key(first, second)] = new Pair { a = first, b = second };
				}
			}

			Dictionary<long, Pair> before = s_pairs;
			s_pairs = now;
			foreach (KeyValuePair<long, Pair> kv in now)
			{
				Send(before.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value.a, kv.Value.b);
			}
			foreach (KeyValuePair<long, Pair> kv in before)
			{
				if (now.ContainsKey(kv.Key)) { continue; }
				Pair p = kv.Value;
				// Unity sends no exit for a collider that was destroyed, disabled or deactivated.
				if (p.a == null || p.b == null || !p.a.IsLive || !p.b.IsLive) { continue; }
				Send("OnTriggerExit", p.a, p.b);
			}
		}

		static long Key(Collider a, Collider b)
		{
			return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
		}

		static void Send(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			SendTo(message, b, a);
		}

		/// <summary>Sends the message to the collider's object, and to its rigidbody's object when that is another one.</summary>
		static void SendTo(string message, Collider self, Collider other)
		{
			if (self == null || other == null) { return; }
			GameObject go = self.gameObject;
			Rigidbody rb = self.attachedRigidbody;
			GameObject bodyObject = rb != null ? rb.gameObject : null;
			if (go != null) { go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver); }
			if (bodyObject != null && bodyObject != go && other != null) { bodyObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver); }
		}
	}
}
