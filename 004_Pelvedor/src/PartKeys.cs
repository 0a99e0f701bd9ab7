namespace Pelvedor
{
	/// <summary>
	/// Names of the parts (handlers) a widget's item can set.
	/// </summary>
	internal static class PartKeys
	{
		/// <summary>
		/// What a tap on a row of the widget's list does.
		/// </summary>
		internal const string HandleListItemClickedPart = "HandleListItemClicked";
	}
}
