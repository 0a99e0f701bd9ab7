using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The initialization file of an application's installed bundle: its settings, which the
	/// application takes over (ApplicationInfo.Update).
	/// </summary>
	internal class Workspace
	{
		string path;
		XDocument document;

		internal ApplicationInfo Application { get; private set; }

		/// <summary>
		/// The settings of the file (its settings/setting elements, name and value), by name.
		/// </summary>
		internal Dictionary<string, string> Settings
		{
			get
			{
				var settings = new Dictionary<string, string>();
				if (IsValid())
					foreach (var setting in document.Root.Elements("settings").Elements("setting"))
						settings[(string)setting.Attribute("name")] = (string)setting.Attribute("value");
				return settings;
			}
		}

		/// <summary>
		/// The workspace of the file at path; a missing file gives a workspace that is not valid.
		/// </summary>
		internal static Workspace Load(string path, ApplicationInfo application)
		{
			var workspace = new Workspace { path = path, Application = application };
			workspace.Read();
			return workspace;
		}

		void Read()
		{
			document = File.Exists(path) ? XDocument.Load(path) : null;
		}

		internal bool IsValid()
		{
			return document != null && document.Root != null;
		}

		/// <summary>
		/// Fetches the application's updates through the update service, then reads the file again.
		/// </summary>
		internal void Update()
		{
			var updateService = IoC.ServiceLocator.Get<IApplicationUpdateService>();
			if (updateService != null && Application != null && Application.DrawingNumber != null)
				updateService.CheckForUpdate(Application.DrawingNumber);
			Read();
		}

		/// <summary>
		/// Copies the unpacked bundle of the application from the update folder into the bundle
		/// folder of the workspace (the folder of its file), replacing files there.
		/// </summary>
		internal static void MergeAppBundles(Workspace workspace, ApplicationInfo application)
		{
			var source = new DirectoryInfo(FileManager.GetAbsoluteFilePath(RuntimeProperties.AppUpdatePath));
			if (!source.Exists)
				return;
			var target = Path.GetDirectoryName(workspace.path);
			foreach (var file in source.EnumerateFiles("*", SearchOption.AllDirectories))
			{
				var destination = Path.Combine(target, file.FullName.Substring(source.FullName.Length).TrimStart(Path.DirectorySeparatorChar));
				Directory.CreateDirectory(Path.GetDirectoryName(destination));
				file.CopyTo(destination, true);
			}
		}
	}
}
