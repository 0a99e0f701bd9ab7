namespace Pelvedor.Services
{
	/// <summary>
	/// The outcome of IApplicationDeploymentService.CompareApp, and the application information it
	/// was made for.
	/// </summary>
	internal class ApplicationComparison
	{
		public CompareResult Result { get; set; }

		public ApplicationInfo Remote { get; set; }
	}
}
