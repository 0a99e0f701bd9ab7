using System;
using System.IO;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Checks the local build of an application against the hash it was installed with.
	/// </summary>
	internal class BuildHandler
	{
		readonly ApplicationInfo application;

		internal BuildHandler(ApplicationInfo application)
		{
			this.application = application;
		}

		/// <summary>
		/// Completed when the build's hash (GetBaseHashGuid) matches the installed one, or when
		/// none was recorded yet (then it is recorded); Failed when it differs or there is no local
		/// build.
		/// </summary>
		internal Task<CompletedEventArgs> HashBuild(ProgressCallback progress, ApplicationInfo app)
		{
			app = app ?? application;
			return Task.Run(() =>
			{
				if (progress != null)
					progress(0, "Checking build");
				CompletionStatus status;
				Exception error = null;
				if (!app.HasLocalBuild())
				{
					status = CompletionStatus.Failed;
					error = new FileNotFoundException("No local build of " + app.DrawingNumber);
				}
				else
				{
					app.Load();
					Guid hash = app.GetBaseHashGuid();
					if (app.AmFirstGenerationHash == Guid.Empty)
						app.AmFirstGenerationHash = hash;
					status = app.AmFirstGenerationHash == hash ? CompletionStatus.Completed : CompletionStatus.Failed;
				}
				if (progress != null)
					progress(100, status == CompletionStatus.Completed ? "Build checked" : "Build changed");
				return new CompletedEventArgs(error, false) { Completion = status, Application = app };
			});
		}
	}
}
