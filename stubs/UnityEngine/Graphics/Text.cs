// Stand-in for the Unity engine (not the engine): 3D text (TextMesh) and screen-space GUIText, kept as state.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Text drawn in the scene (its MeshRenderer carries the font's material). Its box, in local units on the
	/// XY plane, follows the GUIStyle.CalcSize rule at ten pixels to a unit: a character is
	/// characterSize x size x 0.6 / 10 wide and a line characterSize x size x 1.25 / 10 high, where size is
	/// the m_FontSize data value or 14 when it is 0; anchor places the box around the object's origin.
	/// </summary>
	[RequireComponent(typeof(MeshRenderer))]
	public partial class TextMesh : Component
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private TextAnchor m_Anchor = TextAnchor.UpperLeft;
		[SerializeField] private TextAlignment m_Alignment = TextAlignment.Left;
		[SerializeField] private float m_CharacterSize = 1f;
		[SerializeField] private int m_FontSize;
		[SerializeField] private Font m_Font;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public TextAnchor anchor
		{
			get { return m_Anchor; }
			set { m_Anchor = value; }
		}

		public TextAlignment alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public float characterSize
		{
			get { return m_CharacterSize; }
			set { m_CharacterSize = value; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		internal void GetLocalBox(out Vector3 min, out Vector3 max)
		{
			Vector2 px = GUIStyle.MeasureText(m_Text, m_FontSize);
			float w = px.x * m_CharacterSize / 10f;
			float h = px.y * m_CharacterSize / 10f;
			float left, top;
			switch (m_Anchor)
			{
				case TextAnchor.UpperCenter: case TextAnchor.MiddleCenter: case TextAnchor.LowerCenter: left = -w * 0.5f; break;
				case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight: left = -w; break;
				default: left = 0f; break;
			}
			switch (m_Anchor)
			{
				case TextAnchor.MiddleLeft: case TextAnchor.MiddleCenter: case TextAnchor.MiddleRight: top = h * 0.5f; break;
				case TextAnchor.LowerLeft: case TextAnchor.LowerCenter: case TextAnchor.LowerRight: top = h; break;
				default: top = 0f; break;
			}
			min = new Vector3(left, top - h, 0f);
			max = new Vector3(left + w, top, 0f);
		}
	}

	/// <summary>Screen text (kept as state: its text and colour).</summary>
	public partial class GUIText : Behaviour
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Color m_Color = Color.white;

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
