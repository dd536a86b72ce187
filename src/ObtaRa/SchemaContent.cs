/*
 * A serializable pairing of a field's name with the name of its data type.
 */
using System;

namespace ObtaRa
{
	[Serializable]
	public struct SchemaContent
	{
		public string DataType;
		public string FieldName;
	}
}
