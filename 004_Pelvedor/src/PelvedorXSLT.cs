using System.Data;
using System.Text;

namespace Pelvedor
{
	/// <summary>
	/// Formats data for messages.
	/// </summary>
	internal static class PelvedorXSLT
	{
		/// <summary>
		/// The table as plain text: for each row a line "Column: value" per column, rows apart by
		/// an empty line.
		/// </summary>
		internal static string FormatDataTableToPlainText(DataTable table)
		{
			var text = new StringBuilder();
			foreach (DataRow row in table.Rows)
			{
				if (text.Length > 0)
					text.AppendLine();
				foreach (DataColumn column in table.Columns)
					text.Append(column.ColumnName).Append(": ").AppendLine(row[column] == System.DBNull.Value ? string.Empty : row[column].ToString());
			}
			return text.ToString();
		}

		/// <summary>
		/// The user (none: an empty user) with the settings data, as JSON.
		/// </summary>
		internal static string FormatFacebookUserToJson(FacebookModel.User user, string settingsData)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(new { user = user == null ? null : user.name, settings = settingsData });
		}
	}
}
