// Stand-in of the iOS SDK: the file manager, as far as the backup attribute of a file goes.
using System;
using System.Collections.Generic;

namespace Foundation
{
	public class NSFileManager : NSObject
	{
		static readonly HashSet<string> skipBackup = new HashSet<string> (StringComparer.Ordinal);

		public static NSFileManager DefaultManager { get; } = new NSFileManager ();

		/// <summary>
		/// Marks the file or folder as left out of (or taken into) the device backup; an error when
		/// it does not exist.
		/// </summary>
		public static NSError SetSkipBackupAttribute (string filename, bool skipBackup)
		{
			if (filename == null)
				throw new ArgumentNullException (nameof (filename));
			if (!System.IO.File.Exists (filename) && !System.IO.Directory.Exists (filename))
				return new NSError (new NSString ("NSCocoaErrorDomain"), 4, "The file doesn't exist.");
			lock (NSFileManager.skipBackup) {
				if (skipBackup)
					NSFileManager.skipBackup.Add (filename);
				else
					NSFileManager.skipBackup.Remove (filename);
			}
			return null;
		}

		public static bool GetSkipBackupAttribute (string filename)
		{
			lock (skipBackup)
				return skipBackup.Contains (filename);
		}
	}
}
