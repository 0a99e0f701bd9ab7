namespace Pelvedor.ApplicationItemConfigurationSettings
{
	/// <summary>
	/// Keys of an item's configuration.
	/// </summary>
	internal static class ANIConstants
	{
		internal const string DefaultPrimaryKey = "defaultPrimaryKey";
		internal const string CustomMetrics = "customMetrics";
	}
}
