/*
 * Each constructor sets Type, and every getter and Write read only the field that matches it. A
 * null string, object or array becomes the Null type. The implicit casts let request code pass
 * plain strings, numbers, booleans, objects and arrays. Write serialises the value recursively
 * through JSONObject and JSONArray.
 */
using System.Globalization;
using System.Text;

namespace Weldarix.JSON
{
	/// <summary>
	/// One JSON value of any kind; the casts build request values from plain C# values.
	/// </summary>
	public class JSONValue
	{
		private readonly string str;
		private readonly double number;
		private readonly bool boolean;
		private readonly JSONObject obj;
		private readonly JSONArray array;

		public JSONValueType Type { get; private set; }

		public JSONValue(string str)
		{
			// Casting a null string therefore yields JSON null, not an empty string.
			Type = str == null ? JSONValueType.Null : JSONValueType.String;
			this.str = str;
		}

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			this.number = number;
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			this.boolean = boolean;
		}

		public JSONValue(JSONObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			this.obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			this.array = array;
		}

		internal static JSONValue Null()
		{
			return new JSONValue((string)null);
		}

		/// <summary>
		/// Null unless the value is a string.
		/// </summary>
		public string Str
		{
			get { return Type == JSONValueType.String ? str : null; }
		}

		/// <summary>
		/// Null unless the value is an object.
		/// </summary>
		public JSONObject Obj
		{
			get { return Type == JSONValueType.Object ? obj : null; }
		}

		internal double Number
		{
			// A value that is not a number reads as 0.
			get { return Type == JSONValueType.Number ? number : 0; }
		}

		internal JSONArray Array
		{
			get { return Type == JSONValueType.Array ? array : null; }
		}

		public static implicit operator JSONValue(string str)
		{
			return new JSONValue(str);
		}

		public static implicit operator JSONValue(double number)
		{
			return new JSONValue(number);
		}

		public static implicit operator JSONValue(bool boolean)
		{
			return new JSONValue(boolean);
		}

		public static implicit operator JSONValue(JSONObject obj)
		{
			return new JSONValue(obj);
		}

		public static implicit operator JSONValue(JSONArray array)
		{
			return new JSONValue(array);
		}

		internal void Write(StringBuilder sb)
		{
			switch (Type)
			{
				case JSONValueType.String:
					WriteString(sb, str);
					break;
				case JSONValueType.Number:
					// "R" round-trips the double, and the invariant culture always writes '.' as
					// the decimal point; 0.5 becomes 0.5 in every locale.
					sb.Append(number.ToString("R", CultureInfo.InvariantCulture));
					break;
				case JSONValueType.Boolean:
					sb.Append(boolean ? "true" : "false");
					break;
				case JSONValueType.Object:
					obj.Write(sb);
					break;
				case JSONValueType.Array:
					array.Write(sb);
					break;
				// This covers the Null type.
				default:
					sb.Append("null");
					break;
			}
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}
}
