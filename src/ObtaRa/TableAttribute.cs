using System;

namespace ObtaRa
{
	/// <summary>
	/// Marks a field that holds a data table and names the row type the table's columns come from.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class TableAttribute : Attribute
	{
		public Type RowType { get; private set; }

		public TableAttribute(Type rowType)
		{
			RowType = rowType;
		}
	}
}
