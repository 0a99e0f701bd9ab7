namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The property of a content that names the data set its rows go into.
	/// </summary>
	internal static class ResolveDataSet
	{
		internal const string CustomDataSetName = "AMDLDataSetName";
	}
}
