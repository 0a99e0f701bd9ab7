namespace Pelvedor
{
	/// <summary>
	/// Names of the settings every widget's settings know.
	/// </summary>
	internal static class SettingsBase
	{
		/// <summary>
		/// The id of the data source the widget's data comes from.
		/// </summary>
		internal const string DataSourceIDKey = "DataSourceID";
	}
}
