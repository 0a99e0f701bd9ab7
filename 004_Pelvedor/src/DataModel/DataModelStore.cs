using System.Data;
using System.IO;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Reads and writes data tables as XML files; a table is written encrypted with the given cipher,
	/// and a file that holds plain XML (as downloaded) is read as it is.
	/// </summary>
	internal static class DataModelStore
	{
		/// <summary>
		/// The first table in the file; null when the file is missing or holds no table, or when it
		/// is encrypted and no cipher is given.
		/// </summary>
		internal static DataTable GetDataTable(string path, CoffeeEncryption crypto = null)
		{
			if (!File.Exists(path))
				return null;

			var bytes = File.ReadAllBytes(path);
			var xml = new MemoryStream();
			if (IsPlainXml(bytes))
			{
				xml.Write(bytes, 0, bytes.Length);
			}
			else
			{
				if (crypto == null)
					return null;
				crypto.DecryptStream(new MemoryStream(bytes), xml);
			}
			if (xml.Length == 0)
				return null;

			xml.Position = 0;
			var data = new DataSet();
			data.ReadXml(xml);
			return data.Tables.Count > 0 ? data.Tables[0] : null;
		}

		/// <summary>
		/// Writes the table with its schema, encrypted with the cipher. A table without a name is
		/// named after the file.
		/// </summary>
		internal static void SaveEncryptedDataTable(DataTable table, string path, CoffeeEncryption crypto)
		{
			if (string.IsNullOrEmpty(table.TableName))
				table.TableName = Path.GetFileNameWithoutExtension(path);

			using (var xml = new MemoryStream())
			{
				table.WriteXml(xml, XmlWriteMode.WriteSchema);
				xml.Position = 0;
				using (var file = File.Create(path))
					crypto.EncryptStream(xml, file);
			}
		}

		static bool IsPlainXml(byte[] bytes)
		{
			foreach (var b in bytes)
			{
				// A UTF-8 byte order mark or white space may come before the first element.
				if (b == 0xEF || b == 0xBB || b == 0xBF || b == ' ' || b == '\t' || b == '\r' || b == '\n')
					continue;
				return b == '<';
			}
			return false;
		}
	}
}
