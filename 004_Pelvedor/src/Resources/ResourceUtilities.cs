using System;
using System.IO;
using Foundation;
using Pelvedor.Services;

namespace Pelvedor.Resources
{
	/// <summary>
	/// Where the files of an application live, and the helpers for their paths and addresses.
	/// </summary>
	internal static class ResourceUtilities
	{
		/// <summary>
		/// The folder name below the installation path that holds the stored objects.
		/// </summary>
		internal const string OBJECTS_KEY = "Objects";

		/// <summary>
		/// The folder name below the installation path that holds the downloaded media.
		/// </summary>
		internal const string MULTIMEDIA_KEY = "Resources";

		/// <summary>
		/// The working folder of the application; ends in a path separator.
		/// </summary>
		internal static string GetWorkFolder(ApplicationInfo application)
		{
			if (application == null)
				throw new ArgumentNullException("application");
			return application.WorkFolder;
		}

		/// <summary>
		/// The path, relative to the installation path, of the stored object of the item.
		/// </summary>
		internal static string GetObjectResourcePath(ApplicationInfo application, ApplicationItem item)
		{
			return Path.Combine(application.DrawingNumber ?? string.Empty, OBJECTS_KEY, item.Id.ToString("N"));
		}

		/// <summary>
		/// The address without surrounding blanks, and ending in a slash so that relative addresses
		/// resolve below it.
		/// </summary>
		internal static Uri CleanURI(string url)
		{
			string cleaned = url.Trim();
			if (!cleaned.EndsWith("/", StringComparison.Ordinal))
				cleaned += "/";
			return new Uri(cleaned, UriKind.Absolute);
		}

		/// <summary>
		/// Takes the folder out of the device backup (exclude true) or back into it (exclude false).
		/// </summary>
		internal static void UpdateIOSBackupFlag(string path, bool exclude)
		{
			if (!Directory.Exists(path) && !File.Exists(path))
				return;
			NSError error = NSFileManager.SetSkipBackupAttribute(path, exclude);
			if (error != null)
				Debug.LogError(MessageType.Service, "Could not set the backup flag of {0}: {1}", path, error.LocalizedDescription);
		}
	}
}
