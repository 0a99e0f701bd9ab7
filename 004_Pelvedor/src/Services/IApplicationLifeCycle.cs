using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	/// <summary>
	/// Hears when the deployment of an application update starts and when it is complete.
	/// </summary>
	internal interface IApplicationLifeCycle
	{
		/// <summary>
		/// Called before any file of the application is removed, so files held in its working
		/// folder can be released.
		/// </summary>
		void OnApplicationDeploymentStarted(ApplicationInfo application);

		void OnApplicationDeploymentComplete(ApplicationInfo application, AMDeploymentInfo deploymentInformation);
	}
}
