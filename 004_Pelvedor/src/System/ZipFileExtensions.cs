using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

namespace System
{
	internal static class ZipFileExtensions
	{
		/// <summary>
		/// The file entries of the archive, in archive order; folders are left out.
		/// </summary>
		internal static IEnumerable<ZipEntry> GetEntries(this ZipFile zipFile)
		{
			foreach (ZipEntry entry in zipFile)
			{
				if (entry.IsFile)
					yield return entry;
			}
		}
	}
}
