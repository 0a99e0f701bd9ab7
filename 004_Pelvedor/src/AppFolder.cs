using System.IO;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// A folder of the app on the device, with its log folder.
	/// </summary>
	class AppFolder
	{
		readonly string path;

		internal AppFolder(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// The folder of the app's log.
		/// </summary>
		internal string Log { get { return Path.Combine(path, Top.SubDir.Log); } }

		/// <summary>
		/// The names of the folders in the sub folder (none when it is missing).
		/// </summary>
		internal string[] GetDirectories(string subDir)
		{
			var folder = Path.Combine(path, subDir);
			return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).ToArray() : new string[0];
		}
	}
}
