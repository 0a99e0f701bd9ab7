using System.IO;

namespace System
{
	/// <summary>
	/// The app's folders in its sandbox.
	/// </summary>
	internal static class Dirs
	{
		static readonly string documents = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

		/// <summary>
		/// The app's documents folder.
		/// </summary>
		internal static readonly Dir Application = new Dir(documents);

		/// <summary>
		/// Library/Caches, beside Documents.
		/// </summary>
		internal static string Cache
		{
			get
			{
				return Path.Combine(documents, "..", "Library", "Caches");
			}
		}

		/// <summary>
		/// The text of the file; throws when it does not exist.
		/// </summary>
		internal static string GetFileAsText(string path)
		{
			return File.ReadAllText(path);
		}
	}
}
