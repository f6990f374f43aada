// Replaces NewJSON (a JSON decoder giving Hashtable/ArrayList); parsing by System.Text.Json.
public static class NewJSON
{
	// Objects become Hashtable, arrays ArrayList, integers long, other numbers double; null for
	// text that is not JSON.
	public static object JsonDecode(string json)
	{
		return JsonValues.Parse(json, true);
	}
}
