// Replaces MiniJSON (MiniJSON.Json): JSON text to and from Dictionary<string,object>/List<object>; parsing by System.Text.Json.
using System.Collections.Generic;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string,object>, arrays List<object>, integers long, other
		// numbers double; null for text that is not JSON.
		public static object Deserialize(string json)
		{
			return JsonValues.Parse(json, false);
		}

		// Writes numbers, strings, bools, null, lists (IList) and dictionaries (IDictionary).
		public static string Serialize(object obj)
		{
			return JsonValues.Write(obj);
		}
	}
}
