using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Pelvedor.Services
{
	/// <summary>
	/// The tables of the store on the device, read from its file.
	/// </summary>
	internal sealed class StorageContext
	{
		readonly string path;
		readonly DataSet tables = new DataSet("Storage");

		internal StorageContext(string path)
		{
			this.path = path;
			if (File.Exists(path))
				tables.ReadXml(path, XmlReadMode.ReadSchema);
		}

		/// <summary>
		/// The kept messages (table Messages, their Id first) whose attachments go into the
		/// folder (column Folder); none when no message is kept.
		/// </summary>
		internal IEnumerable<DataRow> GetMessagesForFolder(string folderName)
		{
			var messages = tables.Tables["Messages"];
			if (messages == null || !messages.Columns.Contains("Folder"))
				return Enumerable.Empty<DataRow>();
			return messages.Rows.Cast<DataRow>().Where(row => string.Equals(Convert.ToString(row["Folder"]), folderName, StringComparison.OrdinalIgnoreCase)).ToList();
		}

		/// <summary>
		/// The answer's tables go into the store (rows with the same key are replaced); an error is
		/// reported as the mapping says.
		/// </summary>
		internal void ApplyDataset(DataSet content, UIComponents.ErrorMapping mapping)
		{
			try
			{
				tables.Merge(content, false, MissingSchemaAction.Add);
			}
			catch (Exception ex)
			{
				throw mapping.Map(ex);
			}
		}

		/// <summary>
		/// The tables of the store that the web service's answers fill (those of its kept answer).
		/// </summary>
		internal IEnumerable<StoredDataTable> GetComputedDataTableDefinitions(DataModel.AMWebservice webservice)
		{
			var kept = webservice.DataConnector.Data ?? webservice.DataConnector.Kept;
			if (kept == null)
				return Enumerable.Empty<StoredDataTable>();
			return kept.Tables.Cast<DataTable>().Where(t => tables.Tables.Contains(t.TableName)).Select(t => new StoredDataTable(t.TableName)).ToList();
		}

		/// <summary>
		/// The rows of the store's table, each a data object of its fields; null when the store has
		/// no such table.
		/// </summary>
		internal List<UIComponents.DataObjectItem> GetComputedDataTableSource(StoredDataTable table)
		{
			var stored = tables.Tables[table.Name];
			if (stored == null)
				return null;
			return stored.Rows.Cast<DataRow>().Select(row =>
			{
				var item = new UIComponents.DataObject(table.Name, table.Name);
				foreach (DataColumn column in stored.Columns)
					item.Elements[column.ColumnName] = row[column];
				return new UIComponents.DataObjectItem(item);
			}).ToList();
		}

		internal void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			tables.WriteXml(path, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// The rows of the table, each read as an entity; empty when the store holds no such table.
		/// </summary>
		internal StorageSet<T> Set<T>(string tableName, Func<DataRow, T> entity)
		{
			return new StorageSet<T>(tables.Tables[tableName], entity);
		}
	}
}
