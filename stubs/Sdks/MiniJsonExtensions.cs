// Stand-in for the MiniJSON helpers (not MiniJSON): toJson hands the table on to System.Text.Json.
using System.Collections;
using System.Text.Json;
using System.Text.Json.Serialization;

public static class MiniJsonExtensions
{
	private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
	{
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
	};

	/// <summary>The table as JSON text: nested tables become objects, lists arrays.</summary>
	public static string toJson(this Hashtable obj)
	{
		return JsonSerializer.Serialize<object>(obj, Options);
	}
}
