using System.IO;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Finds the app's resource files in the bundle.
	/// </summary>
	static class ResourceLocator
	{
		static readonly string[] ImageExtensions = { "", ".png", ".jpg", ".jpeg", "@2x.png" };

		/// <summary>
		/// True when an image file of that name (with or without its extension) is in the bundle,
		/// at the top or under Images/.
		/// </summary>
		internal static bool ImageExists_Full(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			var root = NSBundle.MainBundle.BundlePath;
			foreach (var folder in new[] { root, Path.Combine(root, "Images") })
			{
				foreach (var extension in ImageExtensions)
				{
					if (File.Exists(Path.Combine(folder, name + extension)))
						return true;
				}
			}
			return false;
		}
	}
}
