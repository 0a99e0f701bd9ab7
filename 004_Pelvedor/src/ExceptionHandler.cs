namespace Pelvedor
{
	/// <summary>
	/// Where the app's exceptions are reported: the usage server of the application, set by the
	/// backend's manager when it is made.
	/// </summary>
	internal static class ExceptionHandler
	{
		internal static string PelvedorServerURL { get; set; }
	}
}
