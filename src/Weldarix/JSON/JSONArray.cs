/*
 * Holds values in insertion order and writes them as compact JSON, with no spaces, by calling each
 * value's Write.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Weldarix.JSON
{
	/// <summary>
	/// A JSON array of values.
	/// </summary>
	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> values = new List<JSONValue>();

		public int Length
		{
			get { return values.Count; }
		}

		public JSONValue this[int index]
		{
			get { return values[index]; }
		}

		public void Add(JSONValue value)
		{
			// A null is stored as a JSON null value, so Write never meets a null element.
			values.Add(value ?? JSONValue.Null());
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < values.Count; i++)
			{
				// Commas go only between elements, giving for example [1,"a"].
				if (i > 0)
					sb.Append(',');
				values[i].Write(sb);
			}
			sb.Append(']');
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}
}
