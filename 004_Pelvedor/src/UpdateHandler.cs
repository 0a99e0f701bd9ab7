using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Checks the server for updates of an application and installs them through the update service.
	/// </summary>
	internal class UpdateHandler
	{
		readonly ApplicationInfo application;

		internal UpdateHandler(ApplicationInfo application)
		{
			this.application = application;
		}

		/// <summary>
		/// Completed with the (updated) application when nothing needs a restart, AppUpdated when
		/// an installed change does, Failed with the error, Canceled when StopDownloads ran,
		/// InvalidDrawingNumber without an application.
		/// </summary>
		internal Task<CompletedEventArgs> Update(bool forceFullUpdate)
		{
			var token = DownloadHandler.Token;
			return Task.Run(() =>
			{
				if (application == null || string.IsNullOrEmpty(application.DrawingNumber))
					return Result(CompletionStatus.InvalidDrawingNumber, application, null);
				var updateService = IoC.ServiceLocator.Get<IApplicationUpdateService>();
				if (updateService == null)
					return Result(CompletionStatus.Failed, application, new InvalidOperationException("No update service registered"));
				try
				{
					List<string> updates = updateService.CheckForUpdate(application.DrawingNumber, null, forceFullUpdate);
					if (token.IsCancellationRequested)
						return Result(CompletionStatus.Canceled, application, null);
					if (updates == null || updates.Count == 0)
						return Result(CompletionStatus.Completed, application, null);
					ApplicationInfo updated;
					updateService.UpdateApplicationInfo(application, out updated);
					if (updated == null)
						return Result(CompletionStatus.Failed, application, new InvalidOperationException("The update of " + application.DrawingNumber + " was not installed"));
					bool restart = updated.WebservicesForceRestart || updated.ResourcesForceRestart || updated.InitFunctionsForceRestart;
					var result = Result(restart ? CompletionStatus.AppUpdated : CompletionStatus.Completed, updated, null);
					result.Updates = updates;
					return result;
				}
				catch (OperationCanceledException)
				{
					return Result(CompletionStatus.Canceled, application, null);
				}
				catch (Exception ex)
				{
					return Result(CompletionStatus.Failed, application, ex);
				}
			});
		}

		static CompletedEventArgs Result(CompletionStatus status, ApplicationInfo application, Exception error)
		{
			return new CompletedEventArgs(error, status == CompletionStatus.Canceled) { Completion = status, Application = application };
		}
	}
}
