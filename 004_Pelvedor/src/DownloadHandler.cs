using System;
using System.Collections.Generic;
using System.Threading;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The applications known on the device, and the downloads running for them.
	/// </summary>
	internal static class DownloadHandler
	{
		static readonly object syncRoot = new object();
		static CancellationTokenSource cancellation = new CancellationTokenSource();

		/// <summary>
		/// Cancelled by StopDownloads; a download started later gets a new token.
		/// </summary>
		internal static CancellationToken Token
		{
			get
			{
				lock (syncRoot)
					return cancellation.Token;
			}
		}

		/// <summary>
		/// The installed applications by drawing number (a copy).
		/// </summary>
		internal static Dictionary<string, ApplicationInfo> DrawingNameRegistry()
		{
			var registry = new Dictionary<string, ApplicationInfo>();
			var applicationService = IoC.ServiceLocator.Get<IApplicationService>();
			if (applicationService != null)
				applicationService.PerformSynchronizedOperation(service =>
				{
					foreach (var entry in service.InstalledApplications)
						registry[entry.Key] = entry.Value;
				});
			return registry;
		}

		/// <summary>
		/// The items of the installed applications by name; the first item of a name is kept.
		/// </summary>
		internal static Dictionary<string, ApplicationItem> AppItemRegistry()
		{
			var registry = new Dictionary<string, ApplicationItem>();
			foreach (var application in DrawingNameRegistry().Values)
				foreach (var item in application.FlattenedForEach())
					if (item.Name != null && !registry.ContainsKey(item.Name))
						registry[item.Name] = item;
			return registry;
		}

		/// <summary>
		/// Cancels the running package downloads and the running update.
		/// </summary>
		internal static void StopDownloads()
		{
			lock (syncRoot)
			{
				cancellation.Cancel();
				cancellation = new CancellationTokenSource();
			}
			var updateService = IoC.ServiceLocator.Get<IApplicationUpdateService>();
			if (updateService != null)
				updateService.CancelUpdate();
		}
	}
}
