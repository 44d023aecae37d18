// Stand-in for the Unity engine (not the engine): legacy particles — emitters that count their live particles (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Emits particles while emit is on (minEmission..maxEmission a second) and by Emit; each lives
	/// minEnergy..maxEnergy seconds. particleCount is the number alive. Turning emit on or off and Emit are logged
	/// ("[particles] object: emit on"). Random amounts come from the emitter's own generator, not Random.
	/// </summary>
	public partial class ParticleEmitter : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_Emit = true;
		[SerializeField] private float m_MinSize = 0.1f;
		[SerializeField] private float m_MaxSize = 0.1f;
		[SerializeField] private float m_MinEnergy = 3f;
		[SerializeField] private float m_MaxEnergy = 3f;
		[SerializeField] private float m_MinEmission = 50f;
		[SerializeField] private float m_MaxEmission = 50f;
		[SerializeField] private Vector3 m_WorldVelocity;
		[SerializeField] private Vector3 m_RndVelocity;
		[SerializeField] private bool m_UseWorldSpace = true;

		private List<float> _energies = new List<float>();
		private int _energiesOwnerId;
		private float _carry;
		private System.Random _random = new System.Random(12345);

		private List<float> Energies
		{
			get
			{
				if (_energiesOwnerId != GetInstanceID())
				{
					_energies = new List<float>(_energies);
					_random = new System.Random(12345);
					_energiesOwnerId = GetInstanceID();
				}
				return _energies;
			}
		}

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public bool emit
		{
			get { return m_Emit; }
			set
			{
				if (m_Emit != value)
				{
					Debug.Log("[particles] " + OwnerName + ": emit " + (value ? "on" : "off"));
				}
				m_Emit = value;
			}
		}

		public float minSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public float maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
		public float minEnergy { get { return m_MinEnergy; } set { m_MinEnergy = value; } }
		public float maxEnergy { get { return m_MaxEnergy; } set { m_MaxEnergy = value; } }
		public float minEmission { get { return m_MinEmission; } set { m_MinEmission = value; } }
		public float maxEmission { get { return m_MaxEmission; } set { m_MaxEmission = value; } }
		public Vector3 worldVelocity { get { return m_WorldVelocity; } set { m_WorldVelocity = value; } }
		public Vector3 rndVelocity { get { return m_RndVelocity; } set { m_RndVelocity = value; } }
		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

		public int particleCount { get { return Energies.Count; } }

		private string OwnerName { get { return gameObject != null ? gameObject.name : name; } }

		private float Between(float a, float b)
		{
			return a + (float)_random.NextDouble() * (b - a);
		}

		private void Spawn(int count)
		{
			List<float> energies = Energies;
			for (int i = 0; i < count; i++)
			{
				energies.Add(Between(m_MinEnergy, m_MaxEnergy));
			}
		}

		/// <summary>Emits minEmission..maxEmission particles at once.</summary>
		public void Emit()
		{
			Emit((int)Math.Round(Between(m_MinEmission, m_MaxEmission)));
		}

		public void Emit(int count)
		{
			Debug.Log("[particles] " + OwnerName + ": Emit " + count);
			Spawn(Math.Max(0, count));
		}

		public void ClearParticles()
		{
			Energies.Clear();
			_carry = 0f;
		}

		/// <summary>One frame: particles age and die; while emitting, new ones are born at the emission rate.</summary>
		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			List<float> energies = Energies;
			for (int i = energies.Count - 1; i >= 0; i--)
			{
				energies[i] -= dt;
				if (energies[i] <= 0f)
				{
					energies.RemoveAt(i);
				}
			}
			if (m_Enabled && m_Emit)
			{
				_carry += Between(m_MinEmission, m_MaxEmission) * dt;
				int born = (int)_carry;
				_carry -= born;
				Spawn(born);
			}
		}
	}

	/// <summary>The emitter the editor makes for particle systems (particles start inside an ellipsoid).</summary>
	public partial class EllipsoidParticleEmitter : ParticleEmitter { }

	/// <summary>Colours particles over their life: five colours.</summary>
	public partial class ParticleAnimator : Component
	{
		[SerializeField] private Color[] m_ColorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };

		public Color[] colorAnimation
		{
			get { return (Color[])m_ColorAnimation.Clone(); }
			set { m_ColorAnimation = value != null ? (Color[])value.Clone() : new Color[0]; }
		}
	}
}
