namespace Pelvedor
{
	/// <summary>
	/// Fixed measures of the views.
	/// </summary>
	internal static class UIConstants
	{
		/// <summary>
		/// The room kept around a view's content.
		/// </summary>
		internal const float PADDING = 10;
	}
}
