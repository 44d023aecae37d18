// Stand-in for the Unity engine (not the engine): Debug log, PlayerPrefs (kept in a file), ScriptableObject, TextAsset and small services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Log lines go to standard output, one a line.</summary>
	public static partial class Debug
	{
		private static readonly object _lock = new object();

		/// <summary>Extra listener for every log line (level, text); the host or tests may set it.</summary>
		internal static Action<string, string> logListener;

		internal static void Write(string level, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = level == null ? text : level + ": " + text;
			lock (_lock)
			{
				Console.Out.WriteLine(line);
				Console.Out.Flush();
			}
			Action<string, string> l = logListener;
			if (l != null)
			{
				l(level ?? "Log", text);
			}
		}

		public static void Log(object message)
		{
			Write(null, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		internal static void LogException(Exception exception)
		{
			Write("Exception", exception);
		}

		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		/// <summary>
		/// Only writes a log line in this stub, unlike Unity, where it pauses the Editor's play
		/// mode.
		/// </summary>
		public static void Break()
		{
			Write(null, "Debug.Break");
		}
	}

	/// <summary>
	/// Kept in memory, loaded lazily from a text file (one entry a line: type TAB key TAB value, with \t \n \\ escaped)
	/// and written by Save() and at quit. The file: PlayerPrefs.filePath, default env PLAYERPREFS_FILE or "playerprefs.txt".
	/// </summary>
	public static partial class PlayerPrefs
	{
		private static string _filePath;
		private static Dictionary<string, object> _values;

		internal static string filePath
		{
			get
			{
				if (_filePath == null)
				{
					string env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
					_filePath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
				}
				return _filePath;
			}
			set
			{
				_filePath = value;
				_values = null;
			}
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, object>();
					Load();
				}
				return _values;
			}
		}

		/// <summary>A copy of every key and value (int, float or string), sorted by key, for the host's "prefs" command.</summary>
		internal static SortedDictionary<string, object> All()
		{
			return new SortedDictionary<string, object>(Values, StringComparer.Ordinal);
		}

		/// <summary>Forgets the in-memory values (the file is read again on next use).</summary>
		internal static void ForgetLoaded()
		{
			_values = null;
		}

		private static void Load()
		{
			string path = filePath;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string raw = Unescape(parts[2]);
				switch (parts[0])
				{
					case "int":
						int i;
						if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						{
							_values[key] = i;
						}
						break;
					case "float":
						float f;
						if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
						{
							_values[key] = f;
						}
						break;
					default:
						_values[key] = raw;
						break;
				}
			}
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in All())
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			try
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
				if (!string.IsNullOrEmpty(dir))
				{
					Directory.CreateDirectory(dir);
				}
				File.WriteAllText(filePath, sb.ToString(), new UTF8Encoding(false));
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs.Save failed: " + e.Message);
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
			{
				return s;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}
	}

	public partial class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.ApplySerializedDefaults(so);
			so.name = "";
			Messages.Invoke(so, "Awake", null, false);
			Messages.Invoke(so, "OnEnable", null, false);
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			Type t = TypeFinder.Find(className, typeof(ScriptableObject));
			if (t == null)
			{
				Debug.LogError("ScriptableObject.CreateInstance: no class named '" + className + "'");
				return null;
			}
			return CreateInstance(t);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public partial class TextAsset : Object
	{
		private string _text = "";
		private byte[] _bytes = new byte[0];

		public TextAsset()
		{
		}

		internal TextAsset(string name, byte[] bytes)
		{
			base.name = name;
			_bytes = bytes ?? new byte[0];
			_text = new UTF8Encoding(false).GetString(_bytes);
			if (_text.Length > 0 && _text[0] == '\uFEFF')
			{
				_text = _text.Substring(1);
			}
		}

		public string text
		{
			get { return _text; }
		}

		internal byte[] bytes
		{
			get { return _bytes; }
		}

		public override string ToString()
		{
			return _text;
		}
	}

	public partial class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	public static partial class Gizmos
	{
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the gizmo line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public static partial class Profiler
	{
		/// <summary>No native memory here: a rough managed estimate (0 for null).</summary>
		public static int GetRuntimeMemorySize(Object o)
		{
			// Gives the fixed value 64 for any non-null object in this stub, whatever the object
			// is, unlike Unity, which reports the object's own native memory use.
			return o == null ? 0 : 64;
		}
	}

	/// <summary>Quality levels 0 (Fastest) .. 5 (Fantastic); the level is only kept.</summary>
	public static partial class QualitySettings
	{
		private static int _level = 3;

		public static int GetQualityLevel()
		{
			return _level;
		}

		private static void SetQualityLevel(int index)
		{
			_level = Math.Max(0, Math.Min(5, index));
		}

		public static void IncreaseLevel()
		{
			SetQualityLevel(_level + 1);
		}

		public static void DecreaseLevel()
		{
			SetQualityLevel(_level - 1);
		}
	}
}
