using System;
using System.IO;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Finds the resources of the app's package: graphics by name in the bundle's document folder or
	/// the bundle itself.
	/// </summary>
	internal class DWPackageManager
	{
		internal static DWPackageManager Instance { get; } = new DWPackageManager ();

		/// <summary>
		/// Where the resource is: the bundle's document folder when it holds the file, else nowhere.
		/// </summary>
		internal ItemBounds FindItem (FileTypes type, string name, string format)
		{
			var path = Application.BundlePath + "document/" + name;
			return new ItemBounds { WebLocation = DoesResourceExist (path) ? path : null };
		}

		/// <summary>
		/// Whether the file at the path or file URL exists.
		/// </summary>
		internal bool DoesResourceExist (string path)
		{
			return !string.IsNullOrEmpty (path) && File.Exists (LocalPath (path));
		}

		static string LocalPath (string path)
		{
			Uri uri;
			return Uri.TryCreate (path, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : path;
		}

		/// <summary>
		/// Loads the image on the main loop and hands it over; null when the package has none.
		/// </summary>
		internal void FindItemAsync (FileTypes type, string name, string format, Action<UIImage, ICacheRequest<string>> completed)
		{
			Foundation.NSRunLoop.Main.BeginInvokeOnMainThread (() => {
				var bounds = FindItem (type, name, format);
				var image = bounds.WebLocation != null ? UIImage.FromFile (LocalPath (bounds.WebLocation)) : UIImage.FromBundle (name);
				completed (image, null);
			});
		}
	}
}
