// Stand-in of the iOS SDK: the application bundle, which here is the program's folder.
using System;
using System.IO;

namespace Foundation
{
	public class NSBundle : NSObject
	{
		NSBundle (string path) { BundlePath = path; }

		public static NSBundle MainBundle { get; } = new NSBundle (AppDomain.CurrentDomain.BaseDirectory.TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

		public string BundlePath { get; }
		public string ResourcePath => BundlePath;
		public NSUrl BundleUrl => NSUrl.FromFilename (BundlePath + "/");
		public string BundleIdentifier => (InfoDictionary ["CFBundleIdentifier"] as NSString)?.ToString ();

		/// <summary>Info.plist is not read here; an empty dictionary stands for it.</summary>
		public NSDictionary InfoDictionary { get; } = new NSMutableDictionary ();

		public NSObject ObjectForInfoDictionary (string key) => InfoDictionary [key];

		/// <summary>The full path of the resource in the bundle, or null when there is no such file.</summary>
		public string PathForResource (string name, string ofType)
		{
			if (name == null)
				return null;
			var file = string.IsNullOrEmpty (ofType) ? name : name + "." + ofType.TrimStart ('.');
			var path = Path.Combine (BundlePath, file);
			return File.Exists (path) || Directory.Exists (path) ? path : null;
		}

		public string PathForResource (string name, string ofType, string subpath) =>
			PathForResource (string.IsNullOrEmpty (subpath) ? name : Path.Combine (subpath, name), ofType);

		/// <summary>No string tables are loaded here: the key (or the given value) is its own translation.</summary>
		public string LocalizedString (string key, string value, string table) => string.IsNullOrEmpty (value) ? key : value;
		public string LocalizedString (string key, string comment) => key;
	}
}
