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

		/// <summary>
		/// Shows the search bar of a data list.
		/// </summary>
		internal const string ShowSearchBar = "IsSearchEnabled";

		internal const string IncludePageSize = "IncludePageSize";

		internal const string AutoPageSize = "AutoPageSize";

		internal const string InfiniteScroll = "InfiniteScroll";

		/// <summary>
		/// The field of a lookup's rows shown for the value picked.
		/// </summary>
		internal const string LookupDisplayValueField = "LookupDisplayValueField";
	}
}
