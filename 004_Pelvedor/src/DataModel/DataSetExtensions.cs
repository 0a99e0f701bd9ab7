using System.Data;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Reads the data sets that web services return.
	/// </summary>
	internal static class DataSetExtensions
	{
		/// <summary>
		/// The rows of the first table of the data set as a CMS list, one content item a row with
		/// the row's non-null columns as its fields (Name, Description and ImageId also as its
		/// properties); null when there is no data set or no table.
		/// </summary>
		internal static T TableDeserialize<T>(this DataSet dataSet) where T : CMSList, new()
		{
			if (dataSet == null || dataSet.Tables.Count == 0)
				return null;

			var table = dataSet.Tables[0];
			var list = new T();
			foreach (DataRow row in table.Rows)
			{
				var item = new CMSListContent();
				foreach (DataColumn column in table.Columns)
				{
					if (!row.IsNull(column))
						item[column.ColumnName] = row[column];
				}
				// The columns a list shows by name (a JSON API's "name" as well).
				item.Name = (item["Name"] ?? item["name"]) as string;
				item.Description = item["Description"] as string;
				item.ImageId = System.Convert.ToString(item["ImageId"]);
				// A row's key column is its id.
				System.Guid id;
				if (System.Guid.TryParse(System.Convert.ToString(item["Id"]), out id))
					item.Id = id;
				// The columns a map and a calendar place the row by.
				item.Lat = Coordinate(item["Latitude"]);
				item.Long = Coordinate(item["Longitude"]);
				if (item["ValidFrom"] != null)
					item.ValidFrom = System.Convert.ToString(item["ValidFrom"], System.Globalization.CultureInfo.InvariantCulture);
				if (item["ValidTo"] != null)
					item.ValidTo = System.Convert.ToString(item["ValidTo"], System.Globalization.CultureInfo.InvariantCulture);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// A latitude or longitude column's value (a number, or its text in invariant form); null
		/// when the row has none.
		/// </summary>
		static double? Coordinate(object value)
		{
			double coordinate;
			if (value == null)
				return null;
			if (value is double || value is decimal || value is float)
				return System.Convert.ToDouble(value);
			return double.TryParse(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out coordinate) ? coordinate : null;
		}

		/// <summary>
		/// Sets the named column of the row; null is stored as DBNull. A column the table does not
		/// have throws ArgumentException.
		/// </summary>
		internal static void SetField(this DataRow row, string columnName, object value)
		{
			row[columnName] = value ?? System.DBNull.Value;
		}
	}
}
