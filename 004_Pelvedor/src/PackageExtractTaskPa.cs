using System;
using System.IO;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Unpacks the package downloaded from the given address (see UpdateAppHandler) in its folder.
	/// </summary>
	internal class PackageExtractTaskPa
	{
		readonly string uri;

		internal PackageExtractTaskPa(string uri)
		{
			this.uri = uri;
		}

		/// <summary>
		/// The file in folder that the package of the address is saved as: the last part of the
		/// address, "package.zip" when the address has none.
		/// </summary>
		internal static string PackagePath(string uri, string folder)
		{
			var name = Path.GetFileName(new Uri(uri).LocalPath);
			return Path.Combine(folder, string.IsNullOrEmpty(name) ? "package.zip" : name);
		}

		/// <summary>
		/// Extracts the package into folder, then deletes the package.
		/// </summary>
		internal void Execute(string folder, ApplicationInfo application)
		{
			var package = PackagePath(uri, folder);
			using (var stream = File.OpenRead(package))
				ZipUtils.Extract(stream, folder);
			File.Delete(package);
			Debug.Log(MessageType.Service, "Extracted the package of {0} into {1}", application.DrawingNumber, folder);
		}
	}
}
