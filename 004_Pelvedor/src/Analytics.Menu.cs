namespace Pelvedor
{
	/// <summary>
	/// The category the following analytics events belong to.
	/// </summary>
	partial class Analytics
	{
		/// <summary>
		/// The category of the screen in front; the menu's when none is set.
		/// </summary>
		internal static string CategoryIdentifier { get; set; }

		internal static readonly EventTitleCollection TheSEventTitleCollection = new EventTitleCollection();

		internal static string TheCategoryIdentifier()
		{
			return CategoryIdentifier ?? "Menu";
		}
	}
}
