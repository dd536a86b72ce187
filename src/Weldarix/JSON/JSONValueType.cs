/*
 * Enumerates the six kinds of value a JSON document can hold.
 */
using UnityEngine;

namespace Weldarix.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}
}
