using System;
using Foundation;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Sets up what the runtime asks of Foundation at start: the folders of downloaded application
	/// and data files are left out of the device backup, since they are loaded again from the server.
	/// </summary>
	internal class Foundation_Manager
	{
		internal static readonly string[] DownloadFolders = { "application", "data" };

		internal void Init()
		{
			foreach (var name in DownloadFolders)
			{
				var folder = DataFolderService.GetFolder(name).TrimEnd(System.IO.Path.DirectorySeparatorChar);
				NSError error = NSFileManager.SetSkipBackupAttribute(folder, true);
				if (error != null)
					Log.Warning("Could not leave {0} out of the backup: {1}", folder, error.LocalizedDescription);
			}
		}
	}
}
