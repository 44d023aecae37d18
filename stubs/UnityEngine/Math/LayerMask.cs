// Stand-in for the Unity engine (not the engine): layer bit masks and the project's layer names.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A set of layers as bits (bit n = layer n). Layer names: Unity's built-in 0 Default,
	/// 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI. The game names none of its own layers
	/// (it calls neither NameToLayer nor LayerToName); it tests numbers: 17 (what traps hurt
	/// besides objects tagged "Player"), 23 (doors that get no minimap icon), 30 (light sensors and
	/// mirrors). Its masks are inspector values (LayerMask fields), kept as plain bits.
	/// </summary>
	public partial struct LayerMask
	{
		static readonly string[] s_Names = BuildNames();

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		/// <summary>Layer number of a layer name, -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layerName == null) return -1;
			for (int i = 0; i < s_Names.Length; i++)
				if (s_Names[i] == layerName) return i;
			return -1;
		}

		/// <summary>Name of a layer number, "" for unnamed layers.</summary>
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= s_Names.Length) return "";
			return s_Names[layer] ?? "";
		}

		static string[] BuildNames()
		{
			string[] n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
			return n;
		}
	}
}
