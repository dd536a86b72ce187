using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Weldarix.JSON
{
	/// <summary>
	/// A JSON object: named values in the order they were added. A getter for a missing key or a
	/// value of another kind returns null (0 for a number).
	/// </summary>
	public class JSONObject
	{
		private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		/// <summary>
		/// Returns null when the text is not a JSON object.
		/// </summary>
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return doc.RootElement.ValueKind == JsonValueKind.Object ? FromElement(doc.RootElement).Obj : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static JSONValue FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj.Add(p.Name, FromElement(p.Value));
					}
					return obj;
				case JsonValueKind.Array:
					var array = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						array.Add(FromElement(item));
					}
					return array;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return JSONValue.Null();
			}
		}

		/// <summary>
		/// A key that is already present gets the new value.
		/// </summary>
		public void Add(string key, JSONValue value)
		{
			values[key] = value ?? JSONValue.Null();
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public string GetString(string key)
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value.Str : null;
		}

		public double GetNumber(string key)
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value.Number : 0;
		}

		public JSONObject GetObject(string key)
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value.Obj : null;
		}

		public JSONArray GetArray(string key)
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value.Array : null;
		}

		internal void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONValue> pair in values)
			{
				if (!first)
					sb.Append(',');
				first = false;
				JSONValue.WriteString(sb, pair.Key);
				sb.Append(':');
				pair.Value.Write(sb);
			}
			sb.Append('}');
		}

		/// <summary>
		/// The object as JSON text.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}
}
