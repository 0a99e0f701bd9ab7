using System.IO;

namespace Pelvedor.Services
{
	/// <summary>
	/// The folders under the installation path where the runtime keeps its data files; a folder is
	/// made on first request.
	/// </summary>
	internal static class DataFolderService
	{
		/// <summary>
		/// The folder of the given name under the installation path, made when missing; ends in a
		/// path separator.
		/// </summary>
		internal static string GetFolder(string name)
		{
			var folder = Path.Combine(ContextService.Context.InstallationPath, name);
			Directory.CreateDirectory(folder);
			return folder + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// The path of the data file of the given name, in the data folder.
		/// </summary>
		internal static string GetDatafilePath(string name)
		{
			return Path.Combine(GetFolder("data"), name);
		}
	}
}
