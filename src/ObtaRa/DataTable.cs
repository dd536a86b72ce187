using System;
using System.Collections;
using System.Collections.Generic;

namespace ObtaRa
{
	/// <summary>
	/// The rows of one table in a configuration asset, read in order.
	/// </summary>
	[Serializable]
	public class DataTable<T> : IEnumerable<T>
	{
		public List<T> rows = new List<T>();

		public IEnumerator<T> GetEnumerator()
		{
			return rows.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
