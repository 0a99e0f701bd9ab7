using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Downloads the package of an application from its address (ApplicationInfo.Uri).
	/// </summary>
	internal class UpdateAppHandler
	{
		/// <summary>
		/// Saves the package into folder, as PackageExtractTaskPa.PackagePath names it; StopDownloads
		/// cancels it.
		/// </summary>
		internal Task Update(ApplicationInfo application, string folder)
		{
			return Task.Run(() =>
			{
				if (string.IsNullOrEmpty(application.Uri))
					throw new InvalidOperationException("No package address for " + application.DrawingNumber);
				Directory.CreateDirectory(folder);
				var target = PackageExtractTaskPa.PackagePath(application.Uri, folder);
				using (var client = new WebClient())
				using (DownloadHandler.Token.Register(client.CancelAsync))
					client.DownloadFileTaskAsync(new Uri(application.Uri), target).Wait();
			});
		}
	}
}
