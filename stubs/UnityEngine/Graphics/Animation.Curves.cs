// Stand-in for the Unity engine (not the engine): the transform curves of legacy animation clips given as data (a door that slides open).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// m_Curves entries "clip:child/path:localPosition:x0,y0,z0:x1,y1,z1" ("" as the path is the object
	/// itself): while the clip plays, the child's local position goes from the first value to the second
	/// over the clip's length; a clip that ends leaves the second value.
	/// </summary>
	public partial class Animation
	{
		[SerializeField] private string[] m_Curves = new string[0];

		private void SampleCurves(AnimationState state)
		{
			if (m_Curves == null || m_Curves.Length == 0)
			{
				return;
			}
			float t = !state.enabled || state.length <= 0f ? 1f : Mathf.Clamp01(state.time / state.length);
			foreach (string entry in m_Curves)
			{
				string[] parts = (entry ?? "").Split(':');
				if (parts.Length != 5 || parts[0] != state.name || parts[2] != "localPosition")
				{
					continue;
				}
				Transform target = parts[1].Length == 0 ? transform : transform.Find(parts[1]);
				if (target != null)
				{
					target.localPosition = Vector3.Lerp(ParseVector(parts[3]), ParseVector(parts[4]), t);
				}
			}
		}

		private static Vector3 ParseVector(string text)
		{
			string[] v = text.Split(',');
			return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
		}
	}
}
