namespace Pelvedor
{
	/// <summary>
	/// Gives the service that keeps the installed applications of each kind.
	/// </summary>
	internal static class ApplicationTypeProvider
	{
		internal static Services.IApplicationService GetApp()
		{
			return IoC.ServiceLocator.Get<Services.IApplicationService>();
		}
	}
}
