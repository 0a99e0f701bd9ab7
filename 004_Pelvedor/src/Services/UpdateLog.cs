namespace Pelvedor.Services
{
	/// <summary>
	/// The steps of an application update as written to its update log in the work folder.
	/// </summary>
	internal static class UpdateLog
	{
		internal const string LogFile = "update.log";

		internal const string Console = "Application update log";

		internal const string Init = "Init";

		internal const string OrderValidation = "Validating application state";

		internal const string RemoveOld = "Removing old update content";

		internal const string DeleteExisting = "Deleting installed content";

		internal const string UpdateRunning = "Installing update";

		internal const string Finish = "Finished";

		internal const string Fin = "End of log";
	}
}
