using System.Collections.Generic;
using System.Data;

namespace Pelvedor
{
	/// <summary>
	/// Settings by name, as a table's columns give them: each column's default value.
	/// </summary>
	class DataColumnPropertyBag : Dictionary<string, object>
	{
		internal DataColumnPropertyBag(DataColumnCollection columns)
		{
			foreach (DataColumn column in columns)
				this[column.ColumnName] = column.DefaultValue;
		}
	}
}
