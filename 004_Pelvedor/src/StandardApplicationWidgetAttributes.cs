namespace Pelvedor
{
	/// <summary>
	/// The names of the settings every widget's item may have.
	/// </summary>
	static class StandardApplicationWidgetAttributes
	{
		/// <summary>
		/// The layout of a row's detail.
		/// </summary>
		internal const string DetailContainerTemplate = "DetailContainerTemplate";
	}
}
