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
