namespace Pelvedor
{
	/// <summary>
	/// Keys and helpers shared by the widgets.
	/// </summary>
	internal static class AMWidget
	{
		/// <summary>
		/// The metadata key of the filters an item's widget applies to its content.
		/// </summary>
		internal const string ID_CONTENT_FILTERS = "ContentFilters";

		/// <summary>
		/// The message center's icon shows the number of unread messages; none are kept here.
		/// </summary>
		internal static void UpdateMessageCenterIcon()
		{
		}
	
		/// <summary>
		/// The number the message center's icon shows (e.g. the lines of the cart).
		/// </summary>
		internal static int MessageCenterCount { get; private set; }

		internal static void UpdateMessageCenterIcon(int count)
		{
			MessageCenterCount = count;
		}
}
}
