// Stand-in for the Unity engine (not the engine): the world shapes of colliders and the geometry the physics queries use.
using System;
using NV = System.Numerics.Vector3;
using NQ = System.Numerics.Quaternion;

namespace UnityEngine
{
	/// <summary>A collider's shape in world space: an oriented box, or a segment with a radius (sphere: a point, capsule: a segment).</summary>
	internal struct PhysShape
	{
		public bool isBox;
		public NV c, ax, ay, az, h;    // box: centre, unit axes, half extents
		public NV a, b;                // segment ends (sphere: a == b)
		public float r;                // radius round the segment (0 for a box)

		public static PhysShape Box(NV centre, NQ rot, NV half)
		{
			PhysShape s = new PhysShape();
			s.isBox = true;
			s.c = centre;
			s.ax = NV.Transform(NV.UnitX, rot);
			s.ay = NV.Transform(NV.UnitY, rot);
			s.az = NV.Transform(NV.UnitZ, rot);
			s.h = NV.Abs(half);
			return s;
		}

		public static PhysShape Segment(NV a, NV b, float r)
		{
			PhysShape s = new PhysShape();
			s.a = a; s.b = b; s.r = Math.Max(0f, r);
			s.c = (a + b) * 0.5f;
			return s;
		}

		public PhysShape Moved(NV d)
		{
			PhysShape s = this;
			s.c += d; s.a += d; s.b += d;
			return s;
		}

		/// <summary>The point of the shape's core (box, or segment) closest to p.</summary>
		public NV ClosestCore(NV p)
		{
			if (isBox)
			{
				NV d = p - c;
				float lx = Math.Clamp(NV.Dot(d, ax), -h.X, h.X);
				float ly = Math.Clamp(NV.Dot(d, ay), -h.Y, h.Y);
				float lz = Math.Clamp(NV.Dot(d, az), -h.Z, h.Z);
				return c + ax * lx + ay * ly + az * lz;
			}
			return PhysGeo.ClosestOnSegment(a, b, p);
		}

		/// <summary>Signed distance from p to the core (box: negative inside, by the depth to the nearest face).</summary>
		public float SignedCoreDistance(NV p)
		{
			if (!isBox) { return NV.Distance(p, PhysGeo.ClosestOnSegment(a, b, p)); }
			NV d = p - c;
			float lx = NV.Dot(d, ax), ly = NV.Dot(d, ay), lz = NV.Dot(d, az);
			float ex = Math.Abs(lx) - h.X, ey = Math.Abs(ly) - h.Y, ez = Math.Abs(lz) - h.Z;
			if (ex <= 0f && ey <= 0f && ez <= 0f) { return Math.Max(ex, Math.Max(ey, ez)); }
			NV o = new NV(Math.Max(ex, 0f), Math.Max(ey, 0f), Math.Max(ez, 0f));
			return o.Length();
		}

		/// <summary>Distance from p to the solid shape (0 inside).</summary>
		public float Distance(NV p)
		{
			return Math.Max(0f, NV.Distance(p, ClosestCore(p)) - r);
		}

		/// <summary>The point of the solid shape closest to p (p itself inside).</summary>
		public NV ClosestPoint(NV p)
		{
			NV q = ClosestCore(p);
			NV d = p - q;
			float len = d.Length();
			if (len <= r) { return p; }
			return q + d * (r / len);
		}

		public bool Contains(NV p)
		{
			return NV.Distance(p, ClosestCore(p)) <= r + 1e-6f;
		}

		public void GetAabb(out NV min, out NV max)
		{
			if (isBox)
			{
				NV e = NV.Abs(ax) * h.X + NV.Abs(ay) * h.Y + NV.Abs(az) * h.Z;
				min = c - e; max = c + e;
			}
			else
			{
				NV rr = new NV(r);
				min = NV.Min(a, b) - rr; max = NV.Max(a, b) + rr;
			}
		}
	}

	/// <summary>Geometry helpers: closest points, overlap tests and ray casts on PhysShape.</summary>
	internal static class PhysGeo
	{
		public static NV N(Vector3 v) { return new NV(v.x, v.y, v.z); }
		public static Vector3 U(NV v) { return new Vector3(v.X, v.Y, v.Z); }
		public static NQ Q(Quaternion q)
		{
			NQ r = new NQ(q.x, q.y, q.z, q.w);
			float l = r.LengthSquared();
			if (l < 1e-8f || float.IsNaN(l)) { return NQ.Identity; }
			return NQ.Normalize(r);
		}
		public static Quaternion UQ(NQ q) { Quaternion r = new Quaternion(); r.x = q.X; r.y = q.Y; r.z = q.Z; r.w = q.W; return r; }
		public static float Comp(NV v, int i) { return i == 0 ? v.X : (i == 1 ? v.Y : v.Z); }

		public static NV ClosestOnSegment(NV a, NV b, NV p)
		{
			NV ab = b - a;
			float l2 = ab.LengthSquared();
			if (l2 < 1e-12f) { return a; }
			float t = Math.Clamp(NV.Dot(p - a, ab) / l2, 0f, 1f);
			return a + ab * t;
		}

		/// <summary>Closest points between segments p1q1 and p2q2; returns the squared distance.</summary>
		public static float SegmentSegment(NV p1, NV q1, NV p2, NV q2, out NV c1, out NV c2)
		{
			NV d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = d1.LengthSquared(), e = d2.LengthSquared(), f = NV.Dot(d2, r);
			float s, t;
			const float eps = 1e-10f;
			if (a <= eps && e <= eps) { c1 = p1; c2 = p2; return (c1 - c2).LengthSquared(); }
			if (a <= eps) { s = 0f; t = Math.Clamp(f / e, 0f, 1f); }
			else
			{
				float c = NV.Dot(d1, r);
				if (e <= eps) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
				else
				{
					float b = NV.Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom != 0f ? Math.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
					else if (t > 1f) { t = 1f; s = Math.Clamp((b - c) / a, 0f, 1f); }
				}
			}
			c1 = p1 + d1 * s; c2 = p2 + d2 * t;
			return (c1 - c2).LengthSquared();
		}

		/// <summary>Signed distance between a segment and a box core (convex in the segment parameter: golden-section search).</summary>
		static float SegmentBoxGap(NV a, NV b, PhysShape box)
		{
			NV ab = b - a;
			if (ab.LengthSquared() < 1e-12f) { return box.SignedCoreDistance(a); }
			float lo = 0f, hi = 1f;
			const float g = 0.618034f;
			float x1 = hi - g * (hi - lo), x2 = lo + g * (hi - lo);
			float f1 = box.SignedCoreDistance(a + ab * x1), f2 = box.SignedCoreDistance(a + ab * x2);
			for (int i = 0; i < 40; i++)
			{
				if (f1 < f2) { hi = x2; x2 = x1; f2 = f1; x1 = hi - g * (hi - lo); f1 = box.SignedCoreDistance(a + ab * x1); }
				else { lo = x1; x1 = x2; f1 = f2; x2 = lo + g * (hi - lo); f2 = box.SignedCoreDistance(a + ab * x2); }
			}
			float best = Math.Min(f1, f2);
			best = Math.Min(best, box.SignedCoreDistance(a));
			best = Math.Min(best, box.SignedCoreDistance(b));
			return best;
		}

		/// <summary>
		/// Signed gap between two solid shapes: the distance when apart, minus the penetration depth when
		/// they overlap (for two boxes the separating-axis measure, a lower bound of the distance when apart).
		/// </summary>
		public static float Gap(PhysShape A, PhysShape B)
		{
			if (A.isBox && B.isBox) { return BoxBoxGap(A, B); }
			if (A.isBox) { PhysShape t = A; A = B; B = t; }
			float core;
			if (B.isBox) { core = SegmentBoxGap(A.a, A.b, B); }
			else { NV c1, c2; core = (float)Math.Sqrt(SegmentSegment(A.a, A.b, B.a, B.b, out c1, out c2)); }
			return core - A.r - B.r;
		}

		/// <summary>Whether two solid shapes overlap by more than margin.</summary>
		public static bool Overlap(PhysShape A, PhysShape B, float margin)
		{
			return Gap(A, B) < -margin;
		}

		/// <summary>Separating-axis measure of two oriented boxes: the largest separation over the 15 axes.</summary>
		static float BoxBoxGap(PhysShape A, PhysShape B)
		{
			NV[] aa = { A.ax, A.ay, A.az };
			NV[] ba = { B.ax, B.ay, B.az };
			NV d = B.c - A.c;
			float gap = float.NegativeInfinity;
			for (int i = 0; i < 3; i++)
			{
				gap = Math.Max(gap, Separation(aa[i], d, A, B));
				gap = Math.Max(gap, Separation(ba[i], d, A, B));
			}
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					NV axis = NV.Cross(aa[i], ba[j]);
					if (axis.LengthSquared() < 1e-8f) { continue; }
					gap = Math.Max(gap, Separation(NV.Normalize(axis), d, A, B));
				}
			}
			return gap;
		}

		static float Radius(PhysShape s, NV axis)
		{
			return Math.Abs(NV.Dot(s.ax, axis)) * s.h.X + Math.Abs(NV.Dot(s.ay, axis)) * s.h.Y + Math.Abs(NV.Dot(s.az, axis)) * s.h.Z;
		}

		static float Separation(NV axis, NV d, PhysShape A, PhysShape B)
		{
			return Math.Abs(NV.Dot(d, axis)) - Radius(A, axis) - Radius(B, axis);
		}

		/// <summary>Whether a ray (or a sphere of radius rad moved along it) can reach the box min..max within maxDist.</summary>
		public static bool RayAabb(NV o, NV dir, float maxDist, float rad, NV min, NV max)
		{
			NV r = new NV(rad + 1e-4f);
			min -= r; max += r;
			float t0 = 0f, t1 = maxDist;
			for (int i = 0; i < 3; i++)
			{
				float oi = Comp(o, i), di = Comp(dir, i), lo = Comp(min, i), hi = Comp(max, i);
				if (Math.Abs(di) < 1e-12f) { if (oi < lo || oi > hi) { return false; } continue; }
				float ta = (lo - oi) / di, tb = (hi - oi) / di;
				if (ta > tb) { float t = ta; ta = tb; tb = t; }
				if (ta > t0) { t0 = ta; }
				if (tb < t1) { t1 = tb; }
				if (t0 > t1) { return false; }
			}
			return true;
		}

		public static bool SphereAabb(NV c, float rad, NV min, NV max)
		{
			return NV.DistanceSquared(c, NV.Clamp(c, min, max)) <= rad * rad + 1e-6f;
		}

		/// <summary>Ray against a solid shape: distance and surface normal where the ray enters. Rays starting inside miss.</summary>
		public static bool Ray(PhysShape s, NV o, NV dir, float maxDist, out float dist, out NV normal)
		{
			dist = 0f; normal = NV.Zero;
			if (s.isBox)
			{
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				NV d = s.c - o;
				int hitAxis = -1; float hitSign = 0f;
				for (int i = 0; i < 3; i++)
				{
					NV axis = i == 0 ? s.ax : (i == 1 ? s.ay : s.az);
					float e = NV.Dot(axis, d);
					float f = NV.Dot(axis, dir);
					float hh = Comp(s.h, i);
					if (Math.Abs(f) > 1e-9f)
					{
						float t1 = (e + hh) / f, t2 = (e - hh) / f;
						if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
						float sign = f > 0f ? -1f : 1f;   // the face the ray enters through
						if (t1 > tmin) { tmin = t1; hitAxis = i; hitSign = sign; }
						if (t2 < tmax) { tmax = t2; }
						if (tmin > tmax || tmax < 0f) { return false; }
					}
					else if (-e - hh > 0f || -e + hh < 0f) { return false; }
				}
				if (tmin < 0f || hitAxis < 0) { return false; }   // starts inside
				if (tmin > maxDist) { return false; }
				dist = tmin; normal = (hitAxis == 0 ? s.ax : (hitAxis == 1 ? s.ay : s.az)) * hitSign;
				return true;
			}
			return Cast(s, o, dir, 0f, maxDist, out dist, out normal);
		}

		/// <summary>Moves a sphere of radius rad from o along dir until it touches the shape (conservative advancement).</summary>
		public static bool Cast(PhysShape s, NV o, NV dir, float rad, float maxDist, out float dist, out NV normal)
		{
			dist = 0f; normal = NV.Zero;
			float t = 0f;
			NV p = o;
			float d0 = s.Distance(p) - rad;
			if (d0 <= 0f) { return false; }   // starts inside or touching
			for (int i = 0; i < 256; i++)
			{
				float d = s.Distance(p) - rad;
				if (d < 1e-4f)
				{
					NV q = s.ClosestCore(p);
					NV n = p - q;
					normal = n.LengthSquared() > 1e-12f ? NV.Normalize(n) : -dir;
					dist = t;
					return true;
				}
				t += d;
				if (t > maxDist) { return false; }
				p = o + dir * t;
			}
			return false;
		}
	}
}
