// Shared by the MiniJSON and NewJSON replacements: System.Text.Json elements to plain values, and values to JSON text.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

static class JsonValues
{
	public static object Parse(string json, bool hashtables)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Convert(doc.RootElement, hashtables);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e, bool hashtables)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			IDictionary dict = hashtables ? (IDictionary)new Hashtable() : new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value, hashtables);
			return dict;
		case JsonValueKind.Array:
			IList list = hashtables ? (IList)new ArrayList() : new List<object>();
			foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, hashtables));
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			long l;
			if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
			return e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	public static string Write(object value)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, value);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object value)
	{
		if (value == null) { sb.Append("null"); return; }
		string s = value as string;
		if (s != null) { WriteString(sb, s); return; }
		if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
		IDictionary dict = value as IDictionary;
		if (dict != null)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
			}
			sb.Append('}');
			return;
		}
		IList list = value as IList;
		if (list != null)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Write(sb, list[i]);
			}
			sb.Append(']');
			return;
		}
		if (value is char) { WriteString(sb, value.ToString()); return; }
		if (value is float) { sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
		if (value is double || value is decimal) { sb.Append(System.Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture)); return; }
		if (value is int || value is uint || value is long || value is ulong || value is short || value is ushort || value is byte || value is sbyte)
		{
			sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			return;
		}
		// Anything else (an enum, an object) is written as its text, as MiniJSON does.
		WriteString(sb, value.ToString());
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
