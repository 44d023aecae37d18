// Stand-in for the Unity engine (not the engine): the rotation maths the Transform hierarchy uses (Unity's conventions).
using System;

namespace UnityEngine
{
	/// <summary>Quaternion and vector helpers for Transform, written on the raw fields so Core does not depend on Math's operators.</summary>
	internal static class CoreMath
	{
		internal const float Deg2Rad = (float)(Math.PI / 180.0);
		internal const float Rad2Deg = (float)(180.0 / Math.PI);

		internal static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
		internal static Quaternion Q(float x, float y, float z, float w) { Quaternion q = new Quaternion(); q.x = x; q.y = y; q.z = z; q.w = w; return q; }
		internal static Quaternion Identity { get { return Q(0, 0, 0, 1); } }

		internal static Vector3 Add(Vector3 a, Vector3 b) { return V(a.x + b.x, a.y + b.y, a.z + b.z); }
		internal static Vector3 Sub(Vector3 a, Vector3 b) { return V(a.x - b.x, a.y - b.y, a.z - b.z); }
		internal static Vector3 Mul(Vector3 a, float s) { return V(a.x * s, a.y * s, a.z * s); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return V(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 DivScale(Vector3 a, Vector3 b) { return V(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
		internal static Vector3 Cross(Vector3 a, Vector3 b) { return V(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal static float Length(Vector3 a) { return (float)Math.Sqrt(Dot(a, a)); }
		internal static Vector3 Normalize(Vector3 a) { float l = Length(a); return l > 1e-5f ? Mul(a, 1f / l) : V(0, 0, 0); }

		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return Q(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float l = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (l < 1e-8f)
			{
				return Identity;
			}
			return Q(q.x / l, q.y / l, q.z / l, q.w / l);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-12f)
			{
				return Identity;
			}
			return Q(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Vector3 u = V(q.x, q.y, q.z);
			Vector3 t = Mul(Cross(u, v), 2f);
			return Add(Add(v, Mul(t, q.w)), Cross(u, t));
		}

		internal static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			Vector3 n = Normalize(axis);
			if (Length(n) == 0)
			{
				return Identity;
			}
			double half = degrees * Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return Q(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		/// <summary>Unity's Euler order: Z first, then X, then Y (q = Y * X * Z).</summary>
		internal static Quaternion Euler(Vector3 e)
		{
			return Mul(AngleAxis(e.y, V(0, 1, 0)), Mul(AngleAxis(e.x, V(1, 0, 0)), AngleAxis(e.z, V(0, 0, 1))));
		}

		internal static Vector3 ToEuler(Quaternion q)
		{
			q = Normalize(q);
			float r00 = 1 - 2 * (q.y * q.y + q.z * q.z);
			float r02 = 2 * (q.x * q.z + q.w * q.y);
			float r10 = 2 * (q.x * q.y + q.w * q.z);
			float r11 = 1 - 2 * (q.x * q.x + q.z * q.z);
			float r12 = 2 * (q.y * q.z - q.w * q.x);
			float r20 = 2 * (q.x * q.z - q.w * q.y);
			float r22 = 1 - 2 * (q.x * q.x + q.y * q.y);
			float sx = Math.Clamp(-r12, -1f, 1f);
			double x = Math.Asin(sx);
			double y, z;
			if (Math.Abs(sx) < 0.99999f)
			{
				y = Math.Atan2(r02, r22);
				z = Math.Atan2(r10, r11);
			}
			else
			{
				y = Math.Atan2(-r20, r00);
				z = 0;
			}
			return V(Wrap360((float)(x * Rad2Deg)), Wrap360((float)(y * Rad2Deg)), Wrap360((float)(z * Rad2Deg)));
		}

		internal static float Wrap360(float a)
		{
			a %= 360f;
			if (a < 0)
			{
				a += 360f;
			}
			if (a >= 359.9999f || Math.Abs(a) < 0.00005f)
			{
				a = 0;
			}
			return a;
		}

		internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			// columns r, u, f of a rotation matrix
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0)
			{
				float s = (float)Math.Sqrt(trace + 1.0) * 2;
				q = Q((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				q = Q(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				q = Q((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				q = Q((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = Normalize(forward);
			if (Length(f) == 0)
			{
				return Identity;
			}
			Vector3 r = Normalize(Cross(up, f));
			if (Length(r) == 0)
			{
				// forward is parallel to up: pick any perpendicular right axis
				r = Normalize(Cross(V(0, 0, 1), f));
				if (Length(r) == 0)
				{
					r = Normalize(Cross(V(1, 0, 0), f));
				}
			}
			Vector3 u = Cross(f, r);
			return FromBasis(r, u, f);
		}
	}
}
