// Stand-in for the Unity engine (not the engine): the web (WWW: real HTTP and file reads), forms, asset bundles and the bundle cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// A download running on a background task: HTTP GET, or POST when data is given (WWWForm or bytes);
	/// file:// addresses read the file. isDone turns true when it finished or failed; error is null on
	/// success and the message on failure (for an HTTP error status: "404 Not Found").
	/// A coroutine that yields a WWW waits until isDone.
	/// </summary>
	public partial class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly string _url;
		readonly CancellationTokenSource _cts = new CancellationTokenSource();
		volatile bool _done;
		string _error;
		byte[] _bytes = new byte[0];
		long _received, _total = -1;
		AssetBundle _bundle;
		Texture2D _texture;
		int _cacheVersion = -1;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.ContentType : null) { }

		public WWW(string url, byte[] postData) : this(url, postData, "application/x-www-form-urlencoded") { }

		WWW(string url, byte[] postData, string contentType) : this(url, postData, contentType, -1) { }

		/// <summary>Starts the request; with cacheVersion >= 0 a success is recorded in Caching before isDone turns true.</summary>
		WWW(string url, byte[] postData, string contentType, int cacheVersion)
		{
			_url = url ?? "";
			_cacheVersion = cacheVersion;
			string target = MapHost(_url);   // the Player's host table (WWW.Hosts.cs)
			_startFrame = Time.frameCount;
			_task = Task.Run(() => Fetch(target, postData, contentType));
		}

		/// <summary>A finished request that never went out (a bundle taken from the cache).</summary>
		WWW(string url, bool fromCache)
		{
			_url = url ?? "";
			_done = true;
		}

		async Task Fetch(string target, byte[] postData, string contentType)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(target, UriKind.Absolute, out uri)) { throw new WWWException("Malformed URL: " + _url); }
				if (uri.IsFile)
				{
					_bytes = await File.ReadAllBytesAsync(uri.LocalPath, _cts.Token);
					_received = _total = _bytes.Length;
					return;
				}
				if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { throw new WWWException("Unsupported protocol: " + uri.Scheme); }
				using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
				{
					if (postData != null)
					{
						ByteArrayContent content = new ByteArrayContent(postData);
						if (contentType != null) { content.Headers.TryAddWithoutValidation("Content-Type", contentType); }
						request.Content = content;
					}
					using (HttpResponseMessage response = await s_http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cts.Token))
					{
						_total = response.Content.Headers.ContentLength ?? -1;
						using (Stream stream = await response.Content.ReadAsStreamAsync(_cts.Token))
						using (MemoryStream buffer = new MemoryStream())
						{
							byte[] chunk = new byte[16384];
							int n;
							while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, _cts.Token)) > 0)
							{
								buffer.Write(chunk, 0, n);
								Interlocked.Add(ref _received, n);
							}
							_bytes = buffer.ToArray();
						}
						if (!response.IsSuccessStatusCode)
						{
							_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (OperationCanceledException) when (_cts.IsCancellationRequested)
			{
				_error = "Aborted";
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) { inner = inner.InnerException; }
				_error = inner.Message;
				if (string.IsNullOrEmpty(_error)) { _error = e.GetType().Name; }
			}
			finally
			{
				if (_error == null && _cacheVersion >= 0) { try { Caching.Record(_url, _cacheVersion); } catch (Exception) { } }
				_done = true;
			}
		}

		class WWWException : Exception { public WWWException(string message) : base(message) { } }

		public string url { get { return _url; } }

		Task _task;
		int _startFrame;

		/// <summary>
		/// Frames here take no wall-clock time, so a request is never done in the frame it starts and,
		/// from the next frame on, the frame waits for the answer (as if the frame lasted as long as the
		/// network took): runs stay the same from one try to the next.
		/// </summary>
		public bool isDone
		{
			get
			{
				if (!_done && _task != null && Time.frameCount > _startFrame)
				{
					try { _task.Wait(TimeSpan.FromSeconds(70)); } catch (Exception) { }
				}
				return _done;
			}
		}

		public float progress
		{
			get
			{
				if (_done) { return 1f; }
				long total = Interlocked.Read(ref _total), received = Interlocked.Read(ref _received);
				return total > 0 ? Math.Min(1f, (float)received / total) : 0f;
			}
		}

		public string error { get { return isDone ? _error : null; } }

		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }

		public string text
		{
			get
			{
				if (!_done) { return ""; }
				return new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF');
			}
		}

		/// <summary>A texture made from the downloaded image bytes.</summary>
		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(2, 2);
					if (_done && _error == null) { _texture.LoadImage(_bytes); }
				}
				return _texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex != null && _done && _error == null) { tex.LoadImage(_bytes); }
		}

		/// <summary>The bundle the download holds: here a bundle without assets (the game then loads from Resources).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!_done || _error != null) { return null; }
				if (_bundle == null) { _bundle = new AssetBundle(_url); }
				return _bundle;
			}
		}

		public void Dispose()
		{
			if (!_done) { _cts.Cancel(); }
		}

		/// <summary>Escapes a string for a URL: letters, digits and -_.!*'() stay, space becomes +, the rest %XX of its UTF-8 bytes.</summary>
		public static string EscapeURL(string s)
		{
			if (s == null) { return null; }
			return System.Net.WebUtility.UrlEncode(s);
		}

		/// <summary>Takes the bundle from the cache when this url and version were downloaded before; otherwise downloads it and records it.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			if (Caching.IsVersionCached(url, version))
			{
				return new WWW(url, true);
			}
			return new WWW(url, null, null, version);
		}

		/// <summary>Waits (for tests and the Player) until the request finished or the time ran out.</summary>
		internal bool WaitUntilDone(int milliseconds)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
			while (!_done && DateTime.UtcNow < end) { Thread.Sleep(2); }
			return _done;
		}
	}

	/// <summary>Form fields sent by POST, url-encoded.</summary>
	public sealed partial class WWWForm
	{
		readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in _fields)
				{
					if (sb.Length > 0) { sb.Append('&'); }
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		internal string ContentType { get { return "application/x-www-form-urlencoded"; } }
	}

	/// <summary>A downloaded bundle. It holds no assets: Load gives null and Contains false.</summary>
	public partial class AssetBundle : Object
	{
		bool _unloaded;

		internal AssetBundle(string url)
		{
			name = url;
		}

		public Object Load(string name) { return null; }

		public Object Load(string name, Type type) { return null; }

		public bool Contains(string name) { return false; }

		public void Unload(bool unloadAllLoadedObjects)
		{
			_unloaded = true;
		}
	}

	/// <summary>
	/// The record of cached bundles (url and version). Kept in memory and, when RecordFile names a file
	/// (the Player sets it; tests may), in that file so that the next start finds them.
	/// </summary>
	public static partial class Caching
	{
		static readonly object s_lock = new object();
		static HashSet<string> s_cached;
		static string s_recordFile;

		/// <summary>The file the record is kept in (null: memory only). Setting it reads the file.</summary>
		internal static string RecordFile
		{
			get { return s_recordFile; }
			set { lock (s_lock) { s_recordFile = value; s_cached = null; } }
		}

		static HashSet<string> Cached()
		{
			if (s_cached == null)
			{
				s_cached = new HashSet<string>();
				if (s_recordFile != null && File.Exists(s_recordFile))
				{
					foreach (string line in File.ReadAllLines(s_recordFile))
					{
						if (line.Length > 0) { s_cached.Add(line); }
					}
				}
			}
			return s_cached;
		}

		static string Entry(string url, int version) { return version + " " + url; }

		static void Save()
		{
			if (s_recordFile == null) { return; }
			try
			{
				string dir = Path.GetDirectoryName(s_recordFile);
				if (!string.IsNullOrEmpty(dir)) { Directory.CreateDirectory(dir); }
				File.WriteAllLines(s_recordFile, Cached());
			}
			catch (Exception e)
			{
				Debug.LogWarning("Caching: could not write " + s_recordFile + ": " + e.Message);
			}
		}

		internal static void Record(string url, int version)
		{
			lock (s_lock)
			{
				if (Cached().Add(Entry(url, version))) { Save(); }
			}
		}

		public static bool IsVersionCached(string url, int version)
		{
			lock (s_lock) { return Cached().Contains(Entry(url, version)); }
		}

		/// <summary>Empties the cache; true when done.</summary>
		public static bool CleanCache()
		{
			lock (s_lock)
			{
				Cached().Clear();
				Save();
			}
			return true;
		}
	}
}
