using System.Collections.Generic;
using System.Data;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// A web service's answer: the tables of its data set.
	/// </summary>
	internal class AMWebserviceResult
	{
		readonly DataSet data;

		internal AMWebserviceResult(DataSet data)
		{
			this.data = data;
		}

		/// <summary>
		/// The answer's values by name: the columns of its first table's first row.
		/// </summary>
		internal Dictionary<string, object> AsDictionary()
		{
			var values = new Dictionary<string, object>();
			if (data == null || data.Tables.Count == 0 || data.Tables[0].Rows.Count == 0)
				return values;
			var row = data.Tables[0].Rows[0];
			foreach (DataColumn column in data.Tables[0].Columns)
				values[column.ColumnName] = row[column];
			return values;
		}
	}
}
