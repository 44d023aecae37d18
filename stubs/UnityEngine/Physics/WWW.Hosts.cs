// Stand-in for the Unity engine (not the engine): the host table the Player sets, like a hosts
// file, so that the game's server names reach the server stand-ins on this machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class WWW
	{
		/// <summary>"host" or "host:port" as a URL names it, mapped to the "host:port" to reach instead.</summary>
		internal static readonly Dictionary<string, string> hostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The URL with its authority replaced where the host table names it.</summary>
		internal static string MapHost(string url)
		{
			Uri uri;
			if (hostMap.Count == 0 || !Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile)
			{
				return url;
			}
			string target;
			if (!hostMap.TryGetValue(uri.Authority, out target) && !hostMap.TryGetValue(uri.Host, out target))
			{
				return url;
			}
			return uri.Scheme + "://" + target + uri.PathAndQuery;
		}
	}
}
