// Stand-in for the Unity engine (not the engine): legacy animation — clips by name, states whose time advances with the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	/// <summary>A clip: a name and a length in seconds (0 where no data gives one).</summary>
	public partial class AnimationClip : Object
	{
		[SerializeField] private float m_Length;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;

		public AnimationClip() { }

		internal AnimationClip(string clipName, float clipLength)
		{
			name = clipName;
			m_Length = clipLength;
		}

		public float length { get { return m_Length; } }

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}

	/// <summary>The playing state of one clip on one Animation.</summary>
	public partial class AnimationState
	{
		internal Animation _owner;
		internal float _targetWeight;
		internal float _fadeSpeed;
		private string _name;
		private AnimationClip _clip;
		private bool _enabled;
		private float _time;
		private float _speed = 1f;
		private float _weight;
		private int _layer;
		private WrapMode _wrapMode;

		internal AnimationState(Animation owner, string stateName, AnimationClip stateClip)
		{
			_owner = owner;
			_name = stateName;
			_clip = stateClip;
			_wrapMode = stateClip != null ? stateClip.wrapMode : WrapMode.Default;
		}

		internal AnimationState CopyFor(Animation owner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s._owner = owner;
			return s;
		}

		public string name { get { return _name; } set { _name = value; } }
		public AnimationClip clip { get { return _clip; } }
		public float length { get { return _clip != null ? _clip.length : 0f; } }

		/// <summary>Seconds since the state started (loops keep counting; see normalizedTime).</summary>
		public float time { get { return _time; } set { _time = value; } }

		public float normalizedTime
		{
			get { return length > 0f ? _time / length : 0f; }
			set { _time = value * length; }
		}

		public float speed { get { return _speed; } set { _speed = value; } }
		public float weight { get { return _weight; } set { _weight = value; _targetWeight = value; _fadeSpeed = 0f; } }
		public int layer { get { return _layer; } set { _layer = value; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		/// <summary>Enabling a state plays it (others keep playing); disabling stops it.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value && !_enabled)
				{
					Start(1f, 0f);
				}
				else if (!value)
				{
					Halt();
				}
			}
		}

		/// <summary>Starts from time 0 unless already playing; weight fades to target over fadeLength (at once when 0).</summary>
		internal void Start(float target, float fadeLength)
		{
			if (!_enabled)
			{
				_time = 0f;
				_weight = fadeLength > 0f ? 0f : target;
			}
			_enabled = true;
			FadeTo(target, fadeLength);
		}

		internal void FadeTo(float target, float fadeLength)
		{
			_targetWeight = target;
			if (fadeLength <= 0f)
			{
				_weight = target;
				_fadeSpeed = 0f;
			}
			else
			{
				_fadeSpeed = Math.Abs(target - _weight) / fadeLength;
			}
		}

		internal void Halt()
		{
			_enabled = false;
			_time = 0f;
			_weight = 0f;
			_targetWeight = 0f;
			_fadeSpeed = 0f;
		}

		internal bool FadingOut { get { return _enabled && _targetWeight <= 0f; } }

		/// <summary>The wrap mode in force: the state's, else the Animation's, else Once.</summary>
		internal WrapMode EffectiveWrapMode
		{
			get
			{
				WrapMode m = _wrapMode != WrapMode.Default ? _wrapMode : (_owner != null ? _owner.wrapMode : WrapMode.Default);
				return m == WrapMode.Default ? WrapMode.Once : m;
			}
		}

		/// <summary>One frame: time, weight fade, end of clip. Returns false when the state stopped.</summary>
		internal bool Advance(float deltaTime)
		{
			if (!_enabled)
			{
				return false;
			}
			_time += deltaTime * _speed;
			if (_fadeSpeed > 0f)
			{
				float step = _fadeSpeed * deltaTime;
				_weight = _weight < _targetWeight ? Math.Min(_targetWeight, _weight + step) : Math.Max(_targetWeight, _weight - step);
				if (_weight == _targetWeight)
				{
					_fadeSpeed = 0f;
				}
			}
			if (_targetWeight <= 0f && _weight <= 0f)
			{
				Halt();
				return false;
			}
			float len = length;
			switch (EffectiveWrapMode)
			{
				case WrapMode.Loop:
				case WrapMode.PingPong:
					return true;
				case WrapMode.ClampForever:
					if (_time > len && _speed >= 0f)
					{
						_time = len;
					}
					return true;
				default:
					if ((_speed >= 0f && _time >= len) || (_speed < 0f && _time <= 0f))
					{
						Halt();
						return false;
					}
					return true;
			}
		}
	}

	/// <summary>
	/// Legacy animation component. States are made from the clips the data gives (m_Animation, m_Animations,
	/// and m_ClipNames entries "name", "name:length" or "name:length:WrapMode" for clips without an asset;
	/// m_WrapMode is the default wrap mode) and from AddClip.
	/// Time advances in EngineUpdate with Time.deltaTime x speed; a Once/Default clip stops at its end (a clip
	/// of length 0 at the first frame), Loop and PingPong keep playing, ClampForever holds the end. Queued
	/// plays start when every other state of the layer has stopped. Plays are logged ("[anim] object: Play clip").
	/// </summary>
	public partial class Animation : Behaviour, IEnumerable
	{
		private class Queued
		{
			public AnimationState state;
			public float fadeLength;
			public PlayMode mode;
		}

		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] private string[] m_ClipNames = new string[0];
		[SerializeField] private bool m_PlayAutomatically = true;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;

		private List<AnimationState> _states = new List<AnimationState>();
		private List<Queued> _queue = new List<Queued>();
		private int _statesOwnerId;
		private bool _autoPlayDone;

		internal WrapMode wrapMode { get { return m_WrapMode; } }

		/// <summary>Makes the state list this component's own (after a shallow clone) and adds states for clips from data.</summary>
		private List<AnimationState> States
		{
			get
			{
				if (_statesOwnerId != GetInstanceID())
				{
					List<AnimationState> copy = new List<AnimationState>();
					Dictionary<AnimationState, AnimationState> map = new Dictionary<AnimationState, AnimationState>();
					foreach (AnimationState s in _states)
					{
						AnimationState c = s.CopyFor(this);
						map[s] = c;
						copy.Add(c);
					}
					List<Queued> queue = new List<Queued>();
					foreach (Queued q in _queue)
					{
						queue.Add(new Queued { state = map.ContainsKey(q.state) ? map[q.state] : q.state, fadeLength = q.fadeLength, mode = q.mode });
					}
					_states = copy;
					_queue = queue;
					_statesOwnerId = GetInstanceID();
					_autoPlayDone = false;
				}
				if (m_Animation != null)
				{
					EnsureState(m_Animation.name, m_Animation);
				}
				if (m_Animations != null)
				{
					foreach (AnimationClip c in m_Animations)
					{
						if (c != null)
						{
							EnsureState(c.name, c);
						}
					}
				}
				if (m_ClipNames != null)
				{
					foreach (string entry in m_ClipNames)
					{
						if (string.IsNullOrEmpty(entry))
						{
							continue;
						}
						string[] parts = entry.Split(':');
						string clipName = parts[0].Trim();
						float clipLength = 0f;
						WrapMode clipWrap = WrapMode.Default;
						if (parts.Length > 1)
						{
							float.TryParse(parts[1].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out clipLength);
						}
						if (parts.Length > 2)
						{
							Enum.TryParse(parts[2].Trim(), true, out clipWrap);
						}
						if (Find(clipName) == null)
						{
							AnimationClip made = new AnimationClip(clipName, clipLength);
							made.wrapMode = clipWrap;
							_states.Add(new AnimationState(this, clipName, made));
						}
					}
				}
				return _states;
			}
		}

		private void EnsureState(string stateName, AnimationClip c)
		{
			if (Find(stateName) == null)
			{
				_states.Add(new AnimationState(this, stateName, c));
			}
		}

		private AnimationState Find(string stateName)
		{
			foreach (AnimationState s in _states)
			{
				if (s.name == stateName)
				{
					return s;
				}
			}
			return null;
		}

		private string OwnerName { get { return gameObject != null ? gameObject.name : name; } }

		private void LogPlay(string verb, string stateName)
		{
			Debug.Log("[anim] " + OwnerName + ": " + verb + " " + stateName);
		}

		private AnimationState Lookup(string stateName)
		{
			List<AnimationState> states = States;
			AnimationState s = Find(stateName);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + stateName + " could not be played because it couldn't be found! (" + OwnerName + ")");
			}
			return s;
		}

		/// <summary>The default clip (what Play() plays).</summary>
		public AnimationClip clip
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string stateName]
		{
			get
			{
				List<AnimationState> states = States;
				return Find(stateName);
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string stateName)
		{
			AnimationState s = this[stateName];
			return s != null && s.enabled;
		}

		public AnimationClip GetClip(string stateName)
		{
			AnimationState s = this[stateName];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				return;
			}
			List<AnimationState> states = States;
			AnimationState old = Find(newName);
			if (old != null)
			{
				states.Remove(old);
			}
			states.Add(new AnimationState(this, newName, clip));
		}

		private void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
		{
			foreach (AnimationState s in States)
			{
				if (s == keep || !s.enabled || (mode == PlayMode.StopSameLayer && s.layer != keep.layer))
				{
					continue;
				}
				if (fadeLength > 0f)
				{
					s.FadeTo(0f, fadeLength);
				}
				else
				{
					s.Halt();
				}
			}
		}

		public bool Play()
		{
			if (m_Animation == null)
			{
				return false;
			}
			return Play(m_Animation.name);
		}

		public bool Play(PlayMode mode)
		{
			if (m_Animation == null)
			{
				return false;
			}
			return Play(m_Animation.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>Stops the others of the layer (or all) and plays this state at full weight; a playing state is not rewound.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Lookup(animation);
			if (s == null)
			{
				return false;
			}
			StopOthers(s, mode, 0f);
			s.Start(1f, 0f);
			LogPlay("Play", animation);
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		}

		/// <summary>Fades this state in and the others of the layer (or all) out over fadeLength seconds.</summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = Lookup(animation);
			if (s == null)
			{
				return;
			}
			StopOthers(s, mode, fadeLength);
			s.Start(1f, fadeLength);
			LogPlay("CrossFade", animation);
		}

		public void Blend(string animation)
		{
			Blend(animation, 1f, 0.3f);
		}

		public void Blend(string animation, float targetWeight)
		{
			Blend(animation, targetWeight, 0.3f);
		}

		/// <summary>Fades this state toward targetWeight without touching the others.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Lookup(animation);
			if (s == null)
			{
				return;
			}
			s.Start(targetWeight, fadeLength);
			LogPlay("Blend", animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		/// <summary>Plays this state once the others have stopped (CompleteOthers) or at once (PlayNow).</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			return Enqueue("PlayQueued", animation, 0f, queue, mode);
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return CrossFadeQueued(animation, fadeLength, queue, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			return Enqueue("CrossFadeQueued", animation, fadeLength, queue, mode);
		}

		private AnimationState Enqueue(string verb, string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			AnimationState s = Lookup(animation);
			if (s == null)
			{
				return null;
			}
			LogPlay(verb, animation);
			if (queue == QueueMode.PlayNow)
			{
				StartQueued(new Queued { state = s, fadeLength = fadeLength, mode = mode });
			}
			else
			{
				_queue.Add(new Queued { state = s, fadeLength = fadeLength, mode = mode });
				StartReadyQueued();
			}
			return s;
		}

		private void StartQueued(Queued q)
		{
			StopOthers(q.state, q.mode, q.fadeLength);
			q.state.Start(1f, q.fadeLength);
		}

		/// <summary>Starts queued states in order while nothing else of their layer (or of any layer for StopAll) still plays.</summary>
		private void StartReadyQueued()
		{
			List<AnimationState> states = States;
			while (_queue.Count > 0)
			{
				Queued q = _queue[0];
				bool othersPlaying = false;
				foreach (AnimationState s in states)
				{
					if (s.enabled && !s.FadingOut && (q.mode == PlayMode.StopAll || s.layer == q.state.layer))
					{
						othersPlaying = true;
						break;
					}
				}
				if (othersPlaying)
				{
					return;
				}
				_queue.RemoveAt(0);
				StartQueued(q);
			}
		}

		/// <summary>Stops every state and drops the queue.</summary>
		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.Halt();
			}
			_queue.Clear();
		}

		public void Stop(string animation)
		{
			AnimationState s = this[animation];
			if (s != null)
			{
				s.Halt();
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
			{
				s.time = 0f;
			}
		}

		public void Rewind(string animation)
		{
			AnimationState s = this[animation];
			if (s != null)
			{
				s.time = 0f;
			}
		}

		/// <summary>Applies the current states to the object in the engine; there are no curves to apply here.</summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}

		/// <summary>One frame: auto-play of the default clip the first time, then time, fades, ends and the queue.</summary>
		internal override void EngineUpdate()
		{
			List<AnimationState> states = States;
			if (!_autoPlayDone)
			{
				_autoPlayDone = true;
				if (m_PlayAutomatically && m_Animation != null && !isPlaying)
				{
					Play();
				}
			}
			float dt = Time.deltaTime;
			foreach (AnimationState s in states.ToArray())
			{
				bool wasPlaying = s.enabled;
				s.Advance(dt);
				if (wasPlaying)
				{
					SampleCurves(s);
				}
			}
			StartReadyQueued();
		}
	}
}
