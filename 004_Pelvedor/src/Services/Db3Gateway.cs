using System.IO;

namespace Pelvedor.Services
{
	/// <summary>
	/// Access to the database file an application is loaded into.
	/// </summary>
	internal class Db3Gateway
	{
		string databasePath;

		/// <summary>
		/// Sets the database file: the given name in the given folder.
		/// </summary>
		internal void SetBaseName(string baseName, string folder)
		{
			databasePath = Path.Combine(folder, baseName);
		}

		/// <summary>
		/// Starts the database over: the file is left empty.
		/// </summary>
		internal void ClearFirestTable()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(databasePath));
			File.WriteAllBytes(databasePath, new byte[0]);
		}
	}
}
