// Stand-in for the Unity engine (not the engine): audio — sources that keep their state and log what they play (no sound).
using System;

namespace UnityEngine
{
	/// <summary>A sound: a name and a length in seconds (0 for a placeholder).</summary>
	public partial class AudioClip : Object
	{
		[SerializeField] private float m_Length;

		public AudioClip() { }

		public float length { get { return m_Length; } }
	}

	/// <summary>The ears of the scene: the global volume and pause.</summary>
	public partial class AudioListener : Behaviour
	{
		private static float _volume = 1f;
		private static bool _pause;

		public static float volume
		{
			get { return _volume; }
			set { _volume = value; }
		}

		public static bool pause
		{
			get { return _pause; }
			set { _pause = value; }
		}

		internal static void ResetStatics()
		{
			_volume = 1f;
			_pause = false;
		}
	}

	/// <summary>
	/// Plays a clip: isPlaying holds from Play until the clip's length has passed (pitch speeds it up; a clip of
	/// length 0 ends at the next frame) unless loop is set; Pause keeps the time. Play, Stop, Pause and
	/// PlayOneShot are logged ("[audio] object: Play clip"). With playOnAwake the clip starts at the first frame.
	/// </summary>
	public partial class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_audioClip;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_Mute;

		private bool _playing;
		private bool _paused;
		private float _time;
		private bool _awakeDone;

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		public bool isPlaying { get { return _playing && !_paused; } }

		private string OwnerName { get { return gameObject != null ? gameObject.name : name; } }

		private static string ClipName(AudioClip c)
		{
			return c != null ? c.name : "(no clip)";
		}

		private void Log(string verb, AudioClip c)
		{
			Debug.Log("[audio] " + OwnerName + ": " + verb + " " + ClipName(c) + (m_Loop && verb == "Play" ? " (loop)" : "") + (m_Mute ? " (muted)" : ""));
		}

		public void Play()
		{
			_awakeDone = true;
			if (m_audioClip == null)
			{
				return;
			}
			if (!_paused)
			{
				_time = 0f;
			}
			_paused = false;
			_playing = true;
			Log("Play", m_audioClip);
		}

		public void Stop()
		{
			if (_playing)
			{
				Log("Stop", m_audioClip);
			}
			_playing = false;
			_paused = false;
			_time = 0f;
		}

		public void Pause()
		{
			if (_playing && !_paused)
			{
				_paused = true;
				Log("Pause", m_audioClip);
			}
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		/// <summary>Plays a clip over whatever plays (does not change clip or isPlaying).</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				Debug.LogWarning("PlayOneShot was called with a null AudioClip. (" + OwnerName + ")");
				return;
			}
			Log("PlayOneShot", clip);
		}

		internal override void EngineUpdate()
		{
			if (!_awakeDone)
			{
				_awakeDone = true;
				if (m_PlayOnAwake && m_audioClip != null && !_playing)
				{
					Play();
				}
			}
			if (!_playing || _paused)
			{
				return;
			}
			_time += Time.deltaTime * Math.Abs(m_Pitch);
			float len = m_audioClip != null ? m_audioClip.length : 0f;
			if (_time >= len)
			{
				if (m_Loop && m_audioClip != null)
				{
					_time = len > 0f ? _time % len : 0f;
				}
				else
				{
					_playing = false;
					_time = 0f;
				}
			}
		}
	}
}
