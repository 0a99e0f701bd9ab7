using System;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	/// <summary>
	/// Installs the updates of an application.
	/// </summary>
	internal interface IApplicationDeploymentService
	{
		void ProcessUpdate(ApplicationInfo application, out AMDeploymentInfo deploymentInformation);

		void GetUpdate(ApplicationInfo application, Action afterUpdate);

		/// <summary>
		/// Compares the given application information with the installed application.
		/// </summary>
		System.Threading.Tasks.Task<ApplicationComparison> CompareApp(ApplicationInfo application);
	}
}
