// Stand-in for the game's download, time, events and report servers (not those servers): one small
// HTTP server on 127.0.0.1 that the Player starts. It serves the asset bundles (blank files), the
// time request (the current time), files from its www folder (the events XML, pictures) and logs
// the reports it is sent. A static events file can't hold a moving date: in served .xml files
// "{today}", "{today+N}" and "{today-N}" become that day's date (yyyy-MM-dd). The time answer is the
// machine's clock moved by ClockOffset (environment SERVER_CLOCK_OFFSET_HOURS), to try a device
// clock out of sync with the server's.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer : IDisposable
{
	private HttpListener _listener;
	private Thread _thread;
	private string _root;

	public int Port { get; private set; }

	/// <summary>How far the server's clock is from this machine's (the time request answers Now + this).</summary>
	public TimeSpan ClockOffset = TimeSpan.FromHours(ReadOffsetHours());

	/// <summary>Folder the server serves files from (events XML, pictures).</summary>
	public string Root { get { return _root; } }

	/// <summary>Every report the game sent, as the decoded "data" query value.</summary>
	public readonly System.Collections.Generic.List<string> Reports = new System.Collections.Generic.List<string>();

	/// <summary>Starts listening on 127.0.0.1 at the port given, or at a free one for 0.</summary>
	public GameServer(string root, int port)
	{
		_root = root;
		for (int attempt = 0; attempt < 20; attempt++)
		{
			int tryPort = port != 0 ? port : FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
			try
			{
				listener.Start();
			}
			catch (HttpListenerException)
			{
				listener.Close();
				if (port != 0)
				{
					throw;
				}
				continue;
			}
			_listener = listener;
			Port = tryPort;
			break;
		}
		_thread = new Thread(Serve);
		_thread.IsBackground = true;
		_thread.Start();
	}

	private static double ReadOffsetHours()
	{
		string v = Environment.GetEnvironmentVariable("SERVER_CLOCK_OFFSET_HOURS");
		return string.IsNullOrEmpty(v) ? 0 : double.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>Replaces {today}, {today+N} and {today-N} with the date N days from today.</summary>
	private static string FillDates(string text)
	{
		return System.Text.RegularExpressions.Regex.Replace(text, @"\{today(?:([+-])(\d+))?\}", m =>
		{
			int days = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
			if (m.Groups[1].Value == "-") days = -days;
			return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
		});
	}

	/// <summary>A port on 127.0.0.1 nothing listens on (free now; closed unless someone opens it).</summary>
	internal static int FreePort()
	{
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private void Serve()
	{
		while (_listener != null && _listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = _listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] " + e.Message);
			}
		}
	}

	private void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		byte[] body;
		int status = 200;
		if (path.EndsWith(".unity3d"))
		{
			// The bundles hold no assets here: the game falls back to Resources for every load.
			body = new byte[0];
		}
		else if (path.EndsWith(".php"))
		{
			body = Encoding.UTF8.GetBytes(DateTime.Now.Add(ClockOffset).ToString("yyyy-MM-dd HH:mm:ss"));
		}
		else if (path.StartsWith("/report/"))
		{
			string data = context.Request.QueryString["data"];
			lock (Reports)
			{
				Reports.Add(data);
			}
			Console.WriteLine("[server] report " + data);
			body = Encoding.UTF8.GetBytes("OK");
		}
		else
		{
			string file = Path.GetFullPath(Path.Combine(_root, path.TrimStart('/')));
			if (file.StartsWith(Path.GetFullPath(_root)) && File.Exists(file))
			{
				body = file.EndsWith(".xml") ? Encoding.UTF8.GetBytes(FillDates(File.ReadAllText(file))) : File.ReadAllBytes(file);
			}
			else
			{
				status = 404;
				body = Encoding.UTF8.GetBytes("Not found");
			}
		}
		context.Response.StatusCode = status;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.OutputStream.Close();
	}

	public void Dispose()
	{
		HttpListener listener = _listener;
		_listener = null;
		if (listener != null)
		{
			listener.Close();
		}
	}
}
